/*
 * Drives level progress over the LevelsMap asset. It loads or creates the saved GameLevels under
 * one storage key, changes level and paywall states, and writes the whole object back after each
 * change. Advancing through NextLevel moves the Current marker, opens the room's transitions,
 * fires quest statistics and hands out the room reward. Most calls read _levelsMap.Levels
 * directly, so LoadLevels must have run first; GetLevelState is the only method that loads on
 * demand.
 */
using System;
using Acme.DataService.Interfaces;
using Acme.Merchant;
using Acme.Statistics.Signals;
using UnityEngine;

namespace Obneria.Gameplay.Levels
{
    public class LevelsController
    {
        private readonly LevelsMap _levelsMap;
        private readonly IDataService _dataService;
        private readonly MerchantController _merchantController;
        private readonly StatisticsIncrement _statisticsInc;
        
        /// <summary>
        /// Storage key for the whole GameLevels object; saving and loading both use it.
        /// </summary>
        private const string LEVELS_SAVE = "levels";

        private int _lastPaywall;
        private long _minusTimeForPaywall;

        public LevelsController(LevelsMap levelsMap, IDataService dataService, MerchantController merchantController, StatisticsIncrement statisticsInc)
        {
            _levelsMap = levelsMap;
            _dataService = dataService;
            _merchantController = merchantController;
            _statisticsInc = statisticsInc;
        }
        
        public int GetLevelsOnMap(int map)
        {
            return _levelsMap.LevelsOnMap[map];
        }

        public int DebugGetLevelInCurrentVersion()
        {
            return _levelsMap.GetRoomsSize();
        }

        /// <summary>
        /// Gives the display number for a level index, taken from the asset's renumbering table.
        /// </summary>
        public int GetLevelNumber(int level)
        {
            return _levelsMap.GetNewNumber(level);
        }

        public void SaveLevels()
        {
            _dataService.SetObject(LEVELS_SAVE, _levelsMap.Levels);
        }

        public void LoadLevels()
        {
            if (_dataService.Has(LEVELS_SAVE))
            {
                _levelsMap.Levels = _dataService.GetObject<GameLevels>(LEVELS_SAVE);
                // A saved object with no paywall array is thrown away and replaced by fresh
                // progress with initialised paywalls, so that player's level states start over.
                if (_levelsMap.Levels.Paywalls == null)
                {
                    _levelsMap.Levels = new GameLevels();
                    InitPaywalls();
                    SaveLevels();
                }
                // Runs after the paywall check, so it also applies to an object that was just
                // recreated.
                if (_levelsMap.CheckError100())
                {
                    SaveLevels();
                }
            }
            else
            {    
                _levelsMap.Levels = new GameLevels();
                InitPaywalls();
                SaveLevels();
            }
        }

        /// <summary>
        /// Marks each level index that has paywall settings as Close. Paywalls is indexed by the
        /// same level numbers, so it must be at least as long as Levels.
        /// </summary>
        private void InitPaywalls()
        {
            for (var i = 0; i < _levelsMap.Levels.Levels.Length; i++)
            {
                if(_levelsMap.IsPaywall(i))
                    _levelsMap.Levels.Paywalls[i].State = PaywallStates.Close;
            }
        }

        /// <summary>
        /// Rebuilds progress so that the given level is the one being played, with the entries
        /// before it Completed. Example: level 5 gives indices 0 to 2 Completed, index 3
        /// ReadyToPlay and the rest Close; NextLevel(3) then makes index 3 Current, opens its
        /// transitions and grants its reward. Paywalls are not initialised here.
        /// </summary>
        public void SetStartLevel(int level)
        {
            _levelsMap.Levels = new GameLevels();
            for (var i = 0; i < _levelsMap.Levels.Levels.Length; i++)
            {
                if (i == level - 2)
                    _levelsMap.Levels.Levels[i] = LevelStates.ReadyToPlay;
                else if (i < level - 2)
                    _levelsMap.Levels.Levels[i] = LevelStates.Completed;
                else
                    _levelsMap.Levels.Levels[i] = LevelStates.Close;
            }
            NextLevel(level-2);
        }

        public void SetLevelState(int level, LevelStates state)
        {
            // Indices past the end are ignored; each accepted change is saved at once.
            if (level >= _levelsMap.Levels.Levels.Length)
            {
                return;
            }
            _levelsMap.Levels.Levels[level] = state;
            SaveLevels();
        }
        
        public LevelStates GetLevelState(int level)
        {
            // Loads on first access, so this getter works before LoadLevels; indices past the end
            // read as Close.
            if(_levelsMap.Levels==null)
                LoadLevels();
            if (level >= _levelsMap.Levels.Levels.Length)
            {
                return LevelStates.Close;
            }
            return _levelsMap.Levels.Levels[level];
        }

        public int GetDifficulty(int level)
        {
            return _levelsMap.GetRoom(level).Difficulty;
        }
        
        public int GetAward(int level)
        {
            return _levelsMap.GetRoom(level).Reward.Amount;
        }

        public bool IsLevelPaywall(int level)
        {
            var paywall = _levelsMap.Levels.Paywalls[level];
            // Any state other than None counts, so a closed paywall and a paid one both report
            // true.
            return paywall.State != PaywallStates.None ? true : false;
        }

        public LevelsMap.PaywallSettings GetPaywallSettings(int level)
        { 
            return _levelsMap.GetPaywall(level);
        }
        
        public void SetPaywallState(int level, PaywallStates state)
        {
            _levelsMap.Levels.Paywalls[level].State = state;
            // Paying records the local-clock start time in ticks, which GetStartTimePaywall later
            // returns.
            if(state == PaywallStates.Paid)
                _levelsMap.Levels.Paywalls[level].StartTime = DateTime.Now.Ticks;
            SaveLevels();
        }

        public PaywallStates GetPaywallState(int level)
        {
            return _levelsMap.Levels.Paywalls[level].State;
        }
        
        public long GetStartTimePaywall(int level) 
        {
            var time = _levelsMap.Levels.Paywalls[level].StartTime;
            D.Log("time", time);
            return time;
        }

        public void AddMinusTime(int level)
        {
            // Moves the start time 30 minutes earlier, which is 18,000,000,000 ticks, so the time
            // measured since payment grows by half an hour.
            _levelsMap.Levels.Paywalls[level].StartTime = _levelsMap.Levels.Paywalls[level].StartTime 
                                                          - TimeSpan.TicksPerMinute*30; 
            SaveLevels();
        }

        public void NextLevel(int currentLevel)
        {
            if(_levelsMap.Levels == null)
                return;
            // A level that is already Completed or Current is left alone, so repeated calls fire
            // no statistics and give no second reward.
            if(GetLevelState(currentLevel) == LevelStates.Completed || GetLevelState(currentLevel) == LevelStates.Current)
                return;
            AddStatisticsForQuests(currentLevel);
            // The level that was Current, if any, becomes Completed before the new one takes its
            // place, so the marker moves rather than being copied.
            var current = GetCurrentLevel();
            if(current !=-1)
                SetLevelState(current, LevelStates.Completed);
            SetLevelState(currentLevel, LevelStates.Current);
            // GetRoom throws if the level has no room; by then the state changes above have
            // already been saved.
            var room = _levelsMap.GetRoom(currentLevel);
            //open next level
            for(var i=0; i<room.Transitions.Length; i++)
                SetLevelState(room.Transitions[i], LevelStates.ReadyToPlay);
            SaveLevels();
            // The reward is given only after progress has been saved.
            _merchantController.Give(room.Reward);
        }

        private void AddStatisticsForQuests(int level)
        {
            _statisticsInc.Fire("level_completed");
            // Quest milestones use the display number, not the index: if the table maps index 20
            // to 17, this fires open_level_18.
            switch (GetLevelNumber(level) + 1) // нумерация с единицы.
            {
                case 18:
                    _statisticsInc.Fire("open_level_18");
                    break;
                case 24:
                    _statisticsInc.Fire("open_level_24");
                    break;
                case 31:
                    _statisticsInc.Fire("open_level_31");
                    break;
            }
            // Difficulties other than 1 to 3 fire only the level_completed event above.
            switch (GetDifficulty(level))
            {
                case 1:
                    _statisticsInc.Fire("open_easy_doors");
                    break;
                case 2:
                    _statisticsInc.Fire("open_medium_doors");
                    break;
                case 3:
                    _statisticsInc.Fire("open_hard_doors");
                    break;
            }
        }

        public int GetCurrentLevel()
        {
            // Linear scan that returns the first Current index, or -1 when no level is Current.
            for (var i = 0; i < _levelsMap.Levels.Levels.Length; i++)
            {
                if (GetLevelState(i) == LevelStates.Current)
                    return i;
            }
            return -1;
        }
        
        public int[] GetTrasitions(int level)
        {
            // The room's onward level indices, which are the ones NextLevel opens.
            return _levelsMap.GetRoom(level).Transitions;
        }

    }
}
