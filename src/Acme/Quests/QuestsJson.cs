/*
 * Defines the persisted form of the quest list. QuestsJson wraps one JsonQuestEntry per
 * QuestEntry, and each of those stores its conditions as ItemEntry key/value pairs. Every
 * constructor copies fields one to one, and QuestEntry and ConditionEntry have matching
 * constructors that read these structs back.
 */
using Acme.Quests.Enums;
using Acme.Quests.Models;

namespace Acme.Quests
{
    using System.Collections.Generic;
    using System.Linq;

    [System.Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson(List<QuestEntry> entries)
        {
            // Preserves the order of the list, so quests load back in the same order they were
            // saved.
            Quests = entries.Select(entry => new JsonQuestEntry(entry)).ToArray();
        }
    }

    [System.Serializable]
    public struct JsonQuestEntry
    {
        public string U;
        public int G;
        public long T;
        public int In;
        public ItemEntry[] I;
        public QuestState S;

        public JsonQuestEntry(QuestEntry entry)
        {
            U = entry.Uid;
            G = entry.Group;
            In = entry.Index;
            T = entry.Timestart;
            S = entry.State;
            I = new ItemEntry[entry.Conditions.Length];
            
            var i = 0;
            foreach (var condition in entry.Conditions)
            {
                // Conditions keep their order, which keeps slot indices aligned with the quest
                // definition.
                I[i++] = new ItemEntry(condition);    
            }
        }
    }

    [System.Serializable]
    public struct ItemEntry
    {
        public string K;
        public double V;

        public ItemEntry(ConditionEntry entry)
        {
            K = entry.Key;
            V = entry.Value;
        }
    }
}
