/*
 * Stores a statistic key and a baseline value for one quest condition. When it is built from a
 * definition, Value stays 0 until QuestManager sets it.
 */
using System;
using Acme.Statistics.Enums;

namespace Acme.Quests.Models
{
    [Serializable]
    public class ConditionEntry
    {
        public string Key;
        public double Value;
        
        public ConditionEntry(QuestConditionEntry entry)
        {
            Key = entry.Key;
        }

        public ConditionEntry(ItemEntry entry)
        {
            Key = entry.K;
            Value = entry.V;
        }
    }
}
