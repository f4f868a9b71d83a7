/*
 * Holds the runtime state of one quest. It is built either from a Quest definition, starting in
 * the Awake state, or from a saved JsonQuestEntry, copied field by field. ToJsonStruct turns it
 * back into the saved form. The two constructors and JsonQuestEntry mirror each other, so a
 * save-and-load round trip keeps the uid, group, index, start time, state and every condition key
 * and value.
 */
using System;
using Acme.Quests.Enums;

namespace Acme.Quests.Models
{
    [Serializable]
    public class QuestEntry
    {
        public string Uid;
        public int Group;
        public int Index;
        public long Timestart;
        public QuestState State;
        public ConditionEntry[] Conditions;

        public QuestEntry(Quest q)
        {
            Uid = q.Uid;
            Group = q.Group;
            Index = q.Index;
            // Ticks of the local clock at the moment the entry is created; a loaded entry keeps
            // its saved value instead.
            Timestart = DateTime.Now.Ticks;
            Conditions = new ConditionEntry[q.Conditions.Length];
            State = QuestState.Awake;

            var i = 0;
            foreach (var value in q.Conditions)
            {
                // Conditions keep the definition order, so slot j matches quest.Conditions[j];
                // QuestManager.Awake relies on this when it fills in the baselines.
                Conditions[i++] = new ConditionEntry(value);;
            }
        }
        
        public QuestEntry(JsonQuestEntry q)
        {
            Uid = q.U;
            Group = q.G;
            Index = q.In;
            Timestart = q.T;
            State = q.S;
            Conditions = new ConditionEntry[q.I.Length];

            var i = 0;
            foreach (var value in q.I)
            {
                Conditions[i++] = new ConditionEntry(value);;
            }
        }
        
        public JsonQuestEntry ToJsonStruct()
        {
            return new JsonQuestEntry(this);
        }
    }
}
