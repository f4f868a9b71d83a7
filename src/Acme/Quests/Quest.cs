/*
 * Quest definition authored in the inspector. FormerlySerializedAs lets data serialized under the
 * field name "Name" load into Uid.
 */
using System;
using Acme.Merchant;
using Acme.Quests.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Acme.Quests
{
    [Serializable]
    public class Quest
    {
        [FormerlySerializedAs("Name")] public string Uid;
        [FormerlySerializedAs("Group")] public int Group;
        [FormerlySerializedAs("Index")] public int Index;
        public Valuable[] Rewards;
        public QuestConditionEntry[] Conditions;
    }
}
