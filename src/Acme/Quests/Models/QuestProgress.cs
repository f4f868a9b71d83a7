/*
 * Pairs a quest uid with a condition array of length itemLength, in which every slot starts null.
 */
using System;

namespace Acme.Quests.Models
{
    [Serializable]
    public class QuestProgress
    {
        public string Uid;
        public ConditionEntry[] Conditions;

        public QuestProgress(string uid, int itemLength)
        {
            Uid = uid;
            Conditions = new ConditionEntry[itemLength];
        }
    }
}
