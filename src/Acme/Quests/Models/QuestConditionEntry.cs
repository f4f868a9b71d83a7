/*
 * Quest definition condition: a statistic key, which value of that statistic to read, and the gain
 * required.
 */
using Acme.Statistics.Enums;
using UnityEngine.Serialization;

namespace Acme.Quests.Models
{
    using System;

    [Serializable]
    public class QuestConditionEntry
    {
        public string Key;
        public ValueKey ValueKey;
        public double Value;
    }
}
