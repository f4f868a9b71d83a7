/*
 * Unity asset holding the level map settings: level counts per map, rooms with difficulty, reward
 * and onward transitions, paywall settings and a table that renumbers levels. It also carries the
 * player's GameLevels progress, which LevelsController replaces on load and writes back on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Merchant;
using Obneria.Gameplay.Levels;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelsMap", menuName = "Data/LevelsMap")]
public class LevelsMap : ScriptableObject
{
    [SerializeField] public int[] LevelsOnMap;
    [SerializeField] private List<Room> _rooms;

    [SerializeField] private List<PaywallSettings> _paywalls;
    [SerializeField] private int[] _newNumberLevel;
    
    public GameLevels Levels;

    [Serializable]
    public class Room
    {
        public int Id;
        public int Difficulty;
        public Valuable Reward;
        public int[] Transitions;
    }

    [Serializable]
    public class PaywallSettings
    {
        public int Level;
        public Valuable PriceInSilver;
        public Valuable PriceInGolden;
        public int TimeForReady;
        public int LockLink;
    }
    
    public Room GetRoom(int uid)
    {
        D.Log("uid=", uid);
        // Single throws when no room, or more than one room, has this Id, so each Id must appear
        // exactly once in _rooms.
        return _rooms.Single(x => x.Id == uid);
    }
    
    public bool CheckError100()
    {
        // Only a progress array of exactly 100 levels is extended, and the true result tells the
        // caller to save.
        if (Levels.Levels.Length == 100)
        {
            Levels.AddLevelsForError100();
            return true;
        } 
        return false;
    }

    public int GetRoomsSize()
    {
        return _rooms.Count;
    }

    public int GetNewNumber(int level)
    {
        // Levels past the end of the table keep their own number: with a 10-entry table, level 12
        // maps to 12.
        return level < _newNumberLevel.Length ? _newNumberLevel[level] : level;
    }

    public PaywallSettings GetPaywall(int level)
    {
        // Find returns null when the level has no paywall settings.
        return _paywalls.Find(x => x.Level == level);
    }

    public bool IsPaywall(int level)
    {
        return _paywalls.Any(x => x.Level == level);
    }
}
