/*
 * Runs the level map screen over several maps whose levels are numbered globally, so a man
 * position on the map is a level number minus the summed level counts of the earlier maps. Listen
 * loads the saved map, opens its first level, wires the view callbacks and redraws shadows, labels
 * and panels; it runs again after Unlisten whenever the player takes the stairs to another map.
 * Selecting a level walks the man there, then shows either the stairs or a start panel whose
 * button depends on the level's paywall state. A per-tick callback from the view drives step
 * sounds, delayed scrolling and the paywall countdown.
 */
using System;
using Acme.DataService.Interfaces;
using Acme.Quests;
using Acme.Quests.Enums;
using Plugins.Extensions.Zenject.Source.Usage;
using Ui.CommonObjects;
using UnityEngine;
using Extra.Acme.Gui.Interfaces;
using  Obneria.Gameplay;
using Obneria.Gameplay.Levels;
using static Obneria.Signals.QuestSignal;
using Obneria.Ux.Map.DailyPresents;
using Acme.Merchant;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Signals;
using Acme.Market;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Localization.Controllers;
using Acme.Quests.Models;
using Acme.Quests.Signals;
 
namespace Obneria.Ux.Map
{
    public partial class MapUx : UxManager
    {
        /// <summary>
        /// Global level index whose Current state, together with an active daily prize, makes
        /// Listen open the present popup by itself once.
        /// </summary>
        private const int MAX_LEVEL_OPEN_PRESENT = 9;
        private readonly MapUi _view; 
        private readonly Transitions _transitions;
        private readonly RoomController _roomController;
        private readonly MerchantInventory _inventory;
        private readonly MerchantController _merchantController;
        private readonly MarketController _marketController;
        private readonly LevelsController _levelsController;
        private readonly LocalizationManager _localization;
        private readonly PaidAdvertise _adSdk;
        private readonly QuestManager _questManager;
        private readonly DailyPresent _dailyPresent;
        private readonly ClosePresent _closePresent;
        private readonly CloseAchiv _closeAchiv;
        private readonly QuestFinish _questFinish;
        private readonly GetPrizeForAchiv _getPrize;
        private readonly IDataService _dataService;
         
        private int _level;
        /// <summary>
        /// Settings of the last level passed to ShowPaywall; OnPaidSilver needs them non-null, and
        /// GetPriceGoldenForPaid reads its prices from them.
        /// </summary>
        private LevelsMap.PaywallSettings _paywallSettings;
        /// <summary>
        /// True only while the selected level's paywall is Paid, so that Tick counts its remaining
        /// time down.
        /// </summary>
        private bool _visibleTime;
        private bool _visibleTimePresent;
        /// <summary>
        /// Ticks left before Tick scrolls the map: 3 after a normal Listen and 5 after changing
        /// map, with 0 meaning no scroll is pending.
        /// </summary>
        private int _needStartShowMapScroll;
        /// <summary>
        /// Set while the man walks to a selected level so that Tick plays step sounds; OnManMoved
        /// clears it.
        /// </summary>
        private bool _isManMoved;
        private int _timeSteps;
        /// <summary>
        /// Index of the map shown; OnGo persists it under CURRENT_MAP whenever it changes.
        /// </summary>
        private int _currentMap;
        /// <summary>
        /// Limits the automatic present popup to once per MapUx instance, even though Listen runs
        /// again on each map change.
        /// </summary>
        private bool _isAlreadyOpenPresent;
        /// <summary>
        /// Guards the quest and prize subscriptions so that repeated Listen calls add each handler
        /// only once.
        /// </summary>
        private bool _alreadyListen;
        private readonly string CURRENT_MAP="currentMap";

        /// <summary>
        /// Signals this screen fires: the present and achievement popups and the game window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<Game> Game;
            public readonly OpenSignal<PresentPanelUx> Present;
            public readonly OpenSignal<AchivUx> Achiv;
            [Inject]
            public Transitions(WindowManager window)
            {
                Present = window.PopUp<PresentPanelUx>();
                Achiv = window.PopUp<AchivUx>();
                Game = window.Window<Game>();
            }
        }

        public MapUx(MapUi view, Transitions transitions,
            RoomController roomController,MerchantInventory inventory, MerchantController merchantController, 
            MarketController marketController,LevelsController levelsController, 
            LocalizationManager localization, PaidAdvertise adSdk, QuestManager questManager,DailyPresent dailyPresent,
            ClosePresent closePresent, CloseAchiv closeAchiv, QuestFinish questFinish, GetPrizeForAchiv getPrize,IDataService dataService)
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _roomController = roomController;
            _inventory =inventory;
            _merchantController = merchantController;
            _marketController = marketController;
            _levelsController = levelsController;
            _localization = localization;
            _adSdk = adSdk;
            _questManager = questManager;
            _dailyPresent = dailyPresent;
            _closePresent = closePresent;
            _closeAchiv = closeAchiv;
            _questFinish = questFinish;
            _getPrize = getPrize;
            _dataService = dataService;
        }

        
        public override void Listen()
        {
            // The saved map must be read first, because the start level cache, the view layout and
            // the level opened next all depend on it.
            _currentMap = GetCurrentMap();
            _view.InitialiazeMap(_currentMap);
            // Entering a map opens its first level if nothing has opened it yet, so the player
            // always has a level to start from.
            if(_levelsController.GetLevelState(GetStartLevelForCurrentMap()) == LevelStates.Close)
               _levelsController.SetLevelState(GetStartLevelForCurrentMap(),LevelStates.ReadyToPlay);
            _view.Listen(OnPlus, OnPresent, OnCloseErrorPanel, OnShowVideo, OnVisitShop, OnCloseToothPanel, OnSelect,OnStartLevel, OnPaidSilver,OnPaidGolden, OnCloseStartLevelPanel, OnAchiv, Tick,OnGo,OnCloseGo,GetStartLevelForCurrentMap());
            if(!_alreadyListen)
            {
                _alreadyListen = true;
                _questFinish.Listen(OnFinishAchiv);
                
                _getPrize.Listen(RefreshLabelQuantityTeeth);
            }
            
            RefreshLabelQuantityTeeth();
            RefreshLabelQuantityFinishedAchiv();
            _view.ShowErrorBuy(false);
            _view.ShowToothPanel(false);
            _view.ShowStartLevelPanel(false);

            _marketController.ListenOnBought(OnBought);
            _view.ShowActivePresent(_dailyPresent.IsActivePrize());
            _levelsController.LoadLevels();
            SetTextVideoLoading(false);
            _visibleTime = false;
            _visibleTimePresent = false;
            // A ready level 0 means a game that has never been played, so the map is skipped and
            // the first level starts at once.
            if(_levelsController.GetLevelState(0)== LevelStates.ReadyToPlay)
            {
                _level = 0;
                OnStartLevel();
            }
            else
            {
                // A position of -1 with nothing saved means the man has never been placed, so he
                // goes to the current level; for example, current level 14 on a map starting at 10
                // gives position 4.
                if(_view.GetManPosition()==-1&&!_view.LoadManPositon())
                {
                    _view.SetManPosition(_levelsController.GetCurrentLevel()-GetStartLevelForCurrentMap());
                    _view.SaveManPosition();
                    
                }
                
                // The map scrolls to the man on the third following Tick rather than now.
                _needStartShowMapScroll = 3;
                _view.SetManRotate();
            }

            RefreshWarShadow();
            if(_dailyPresent.IsActivePrize()&&_levelsController.GetLevelState(MAX_LEVEL_OPEN_PRESENT)==LevelStates.Current&&!_isAlreadyOpenPresent)
            {
                _isAlreadyOpenPresent = true;
                OnPresent();
            }
            
        }
        private void OnCloseGo()
        {
            _view.ShowStairsPanel(false);
        }

        /// <summary>
        /// The stairs sit at position N, one past the last level of an N-level map, and at position
        /// 0 on any later map. OnManMoved shows this panel only at those spots, so any position
        /// other than N means stepping back.
        /// </summary>
        private void OnGo()
        {
            OnCloseGo();
            if(_view.GetManPosition()== _levelsController.GetLevelsOnMap(_currentMap))
            {
                _currentMap++;
                SetCurrentMap(_currentMap);
                // Unlisten followed by Listen rebuilds the screen for the new map; _startLevel is
                // reset before Listen so the start level is summed again.
                Unlisten();
                // At position N, _level is the next map's first level; if the level after it is
                // still closed, _level is marked completed and the following one made ready.
                if(_levelsController.GetLevelState(_level+1)==LevelStates.Close)
                {
                    _levelsController.SetLevelState(_level,LevelStates.Completed);
                    _level ++;
                    _levelsController.SetLevelState(_level,LevelStates.ReadyToPlay);
                }
               
                _startLevel = -1;
                Listen();
                // The position is set after Listen, because Listen only places the man when no
                // position is known.
                _view.SetManPosition(0);
                
                 _needStartShowMapScroll = 5;
                
            }
            else
            {
                // Going back, _level drops by one to the previous map's last level, while the man
                // is placed on that map's stairs at position N.
                _currentMap--;
                SetCurrentMap(_currentMap);
                Unlisten();
                _level--;
                _startLevel = -1;
                Listen();
                 _view.SetManPosition(_levelsController.GetLevelsOnMap(_currentMap));
               
                 _needStartShowMapScroll = 5;
                
            }
            
        }
        /// <summary>
        /// Map 0 is used until a map has been saved.
        /// </summary>
        private int GetCurrentMap()
        {
            return !_dataService.Has(CURRENT_MAP)? 0 : _dataService.GetInt(CURRENT_MAP);
        }

        /// <summary>
        /// Saved at once so the map survives a restart.
        /// </summary>
        private void SetCurrentMap(int map)
        {
            _dataService.SetInt(CURRENT_MAP,map);
            _dataService.Save();
        }
        /// <summary>
        /// Cached first global level of the current map, or -1 when not yet computed; anything that
        /// changes _currentMap must reset it.
        /// </summary>
        private int _startLevel=-1;
        /// <summary>
        /// Sums the level counts of all earlier maps; with maps of 10 and 12 levels and current map
        /// 2 it returns 22, and map 0 starts at 0.
        /// </summary>
        private int GetStartLevelForCurrentMap()
        {
            if(_startLevel>=0)return _startLevel;
            int startLevel=0;
            for(var i=0;i<_currentMap;i++)
            {
                startLevel+=_levelsController.GetLevelsOnMap(i);
            }
            _startLevel=startLevel;
            return startLevel;
        }

        private void OnFinishAchiv(string questName)
        {
            RefreshLabelQuantityFinishedAchiv();

        }

        /// <summary>
        /// Counts quests that are Finished and whose earlier steps in the same group are finished,
        /// for the achievements badge.
        /// </summary>
        private void RefreshLabelQuantityFinishedAchiv()
        {
            
            System.Collections.Generic.List<QuestEntry> achives=_questManager.GetAll();
            int quantity=0;
            for(var i=0;i<achives.Count;i++)
            {
                if(achives[i].State==QuestState.Finished&&IsPrevFinished(achives,i))quantity++;
            }
            _view.SetQuantityFinishedAchiv(quantity);
        }

        /// <summary>
        /// Quests form groups of steps indexed 0 to 2, and a step counts only when each earlier
        /// step of its group is Finished or Done. Step 0 always passes, step 2 fails when it is
        /// itself Done, and any other index fails.
        /// </summary>
        private bool IsPrevFinished(System.Collections.Generic.List<QuestEntry> achivs, int index)
        {
            switch(achivs[index].Index)
            {
                case 0:
                    return true;
                case 1:
                    if(FindStateInGroup(achivs,achivs[index].Group,0)==QuestState.Finished||FindStateInGroup(achivs,achivs[index].Group,0)==QuestState.Done)return true;
                    
                    break;
                case 2:
                
                if(achivs[index].State==QuestState.Done)return false;
                    if(FindStateInGroup(achivs,achivs[index].Group,0)==QuestState.Finished||FindStateInGroup(achivs,achivs[index].Group,0)==QuestState.Done)
                    {
                        if(FindStateInGroup(achivs,achivs[index].Group,1)==QuestState.Finished||FindStateInGroup(achivs,achivs[index].Group,1)==QuestState.Done)return true;

                    }
                    break;
                
            }
            return false;
        }

        /// <summary>
        /// Filters the list to the group, then takes the first entry with the given index and
        /// returns its state.
        /// </summary>
        private QuestState FindStateInGroup(System.Collections.Generic.List<QuestEntry> achivs, int group, int index)
        {

            return achivs.FindAll(x=> x.Group==group).Find(x=> x.Index==index).State;


        }
        private void OnPresent()
        {
            _transitions.Present.Fire();
        }

        private void OnAchiv()
        {
            _transitions.Achiv.Fire();
        }

        /// <summary>
        /// Walks positions 0 to N, which is N+1 entries, so the stairs are included; for example, a
        /// 10-level map starting at 20 covers global levels 20 to 30. Closed levels are shaded,
        /// completed ones are marked, ready ones get transitions and their paywall lock, and every
        /// non-closed position becomes a scroll limit.
        /// </summary>
        private void RefreshWarShadow()
        {
            System.Collections.Generic.List<int> availableLevels=new System.Collections.Generic.List<int>();
            for(var i=GetStartLevelForCurrentMap();i<GetStartLevelForCurrentMap()+ _levelsController.GetLevelsOnMap(_currentMap)+1;i++)
            {
                _view.ShowWarShadow(i-GetStartLevelForCurrentMap(), _levelsController.GetLevelState(i) == LevelStates.Close);
                _view.ShowComletedLevelShadow(i-GetStartLevelForCurrentMap(), _levelsController.GetLevelState(i) == LevelStates.Completed);
                if(_levelsController.GetLevelState(i)== LevelStates.ReadyToPlay)
                {
                    _view.ShowTransitions(i-GetStartLevelForCurrentMap());
                    D.Plain(i,i-GetStartLevelForCurrentMap()).Red.Log();
                    if( _levelsController.IsLevelPaywall(i))
                        _view.SetVisibleLockPaywall( _levelsController.GetPaywallSettings(i).LockLink, true);
                }
                if(_levelsController.GetLevelState(i)!= LevelStates.Close)
                {
                    availableLevels.Add(i-GetStartLevelForCurrentMap());
                }
            }
            _view.SetLimitScroll(availableLevels);
        }
        
        private void OnCloseToothPanel()
        {
            D.Log("ClosePanel");
            _view.ShowToothPanel(false);
        }
        /// <summary>
        /// The video is shown and the next one is preloaded at once; both buttons show the loading
        /// text until ResolveVideo runs.
        /// </summary>
        private void OnShowVideo()
        {
            SetTextVideoLoading(true);
            _adSdk.Show(Advertise.Chance, ResolveVideo);
            _adSdk.Preload(Advertise.Chance);
        }
        /// <summary>
        /// A completed video calls AddMinusTime when the current level's paywall is Paid, and
        /// otherwise grants 5 silver_tooths. Every other known result only preloads another video.
        /// </summary>
        private void ResolveVideo(AdvertiseResult result)
        {
            D.Plain("video").Bold.Log();
            SetTextVideoLoading(false);
            switch (result)
            {
                case AdvertiseResult.Ok:
                    D.Log("Get tooth",_levelsController.IsLevelPaywall(_level),_levelsController.GetPaywallState(_level)==PaywallStates.Paid);
                    if(_levelsController.IsLevelPaywall(_level) && _levelsController.GetPaywallState(_level)==PaywallStates.Paid)
                    {
                        D.Plain("minus").Blue.Log();
                        _levelsController.AddMinusTime(_level);
                    }
                    else
                    {
                        _merchantController.Give("silver_tooths", 5);
                        _view.PlaySoundGiveTooth();
                        RefreshLabelQuantityTeeth();
                    }
                    break;
                case AdvertiseResult.Error:
                case AdvertiseResult.Closed:
                case AdvertiseResult.Shown:
                case AdvertiseResult.Clicked:
                    _adSdk.Preload(Advertise.Chance);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("result", result, null);
            }
        }
        private void SetTextVideoLoading(bool loading)
        {
            if(loading)
            {
                _view.SetTextOnButtonShowVideo(_localization.Get("Tips", "Loading"));
                _view.SetTextOnButtonSkipVideo(_localization.Get("Tips", "Loading"));
            }
            else
            {
                _view.SetTextOnButtonShowVideo(_localization.Get("Video", "Watch"));
                _view.SetTextOnButtonSkipVideo(_localization.Get("Paywall", "VideoSkip"));
            }

        }

        private void OnPlus()
        {
            _view.ShowToothPanel(true);
        }

        /// <summary>
        /// A failed purchase shows its error type, and a successful one only refreshes the tooth
        /// label.
        /// </summary>
        private void OnBought(Goods goods, MarketError error)
        {
            if (error.IsError)
            {
                _view.ShowErrorBuy(true, error.ErrorType.ToString());
            }
            else
            {
              
                RefreshLabelQuantityTeeth();
            }
        }
        private void OnCloseErrorPanel()
        {
            _view.ShowErrorBuy(false);
        }
        private void OnCloseStartLevelPanel()
        {
            _view.ShowStartLevelPanel(false);
            _visibleTime = false;
        }
        /// <summary>
        /// The label is fed with the inventory count of silver_tooths.
        /// </summary>
        private void RefreshLabelQuantityTeeth()
        {
           _view.SetAmountGoldenTooths(_inventory.Count("silver_tooths"));
        }
        /// <summary>
        /// Taps on closed levels are ignored. The man walks from his position to the chosen level's
        /// map-relative position, and OnManMoved runs when he arrives.
        /// </summary>
        private void OnSelect(int level)
        {
            if(_levelsController.GetLevelState(level) == LevelStates.Close)return;
            _level = level;
            _isManMoved = true;
            _view.MoveMan(_view.GetManPosition(), _level-GetStartLevelForCurrentMap(), OnManMoved);
        }

        /// <summary>
        /// Any open present or achievement popup is closed through its signal before the new
        /// position is stored and saved.
        /// </summary>
        private void OnManMoved()
        {
            _isManMoved = false;
            _closePresent.Fire();
            _closeAchiv.Fire();
            _view.SetManPosition(_level-GetStartLevelForCurrentMap());
            _view.ScrollMap();
            _view.SaveManPosition();
            Debug.Log("Man.Pos="+_view.GetManPosition());
            // At the stairs, the panel offers a map change and no level panel is shown.
            if(( _view.GetManPosition()==_levelsController.GetLevelsOnMap(_currentMap))||(_view.GetManPosition()==0&&_currentMap>0))
            {
                _view.ShowStairsPanel(true);
                return;
            }
            _view.SetStarsDifficulty(_levelsController.GetDifficulty(_level));
            // Completed and current levels show an award of 0.
            if(_levelsController.GetLevelState(_level) == LevelStates.Completed||_levelsController.GetLevelState(_level) == LevelStates.Current)
            {
                _view.SetAwardText(0);
            }
            else
            {
                _view.SetAwardText(_levelsController.GetAward(_level));
            }
            // GetLevelNumber is shown plus one, so 0 displays as Level 1.
            _view.ShowStartLevelPanel(_localization.Get("Game", "Level") + " " + (_levelsController.GetLevelNumber(_level)+1),true);
            
            if(_levelsController.IsLevelPaywall(_level)&&_levelsController.GetPaywallState(_level)!=PaywallStates.Ready)
            {
                ShowPaywall(_level);
            }
            else
            {
                 _view.SetVariantStartButton(0);
            }
        }
        /// <summary>
        /// Clears the countdown first, so only the Paid state restarts it. Close gives variant 1
        /// with the silver price and whether the player can afford it; Paid gives variant 2 with
        /// Tick counting down; Ready removes the lock and gives variant 0. Level 8 on map 0 also
        /// shows the start-level hand.
        /// </summary>
        private void ShowPaywall(int level)
        {
            _visibleTime = false;
            _view.ShowStartLevelHand(false);
            _paywallSettings = _levelsController.GetPaywallSettings(level);
            switch (_levelsController.GetPaywallState(level))
            {
                case PaywallStates.Close:
                    _view.SetVariantStartButton(1);
                    if(level ==8&& _currentMap ==0)_view.ShowStartLevelHand(true);
                    _view.SetAmountSilverTeeths(_paywallSettings.PriceInSilver.Amount, _merchantController.Count("silver_tooths") >= _paywallSettings.PriceInSilver.Amount);
                    break;
                case PaywallStates.Paid:
                    _view.SetVariantStartButton(2);
                    if(level == 8 && _currentMap == 0)_view.ShowStartLevelHand(true);
                    _visibleTime = true;
                    break;
                case PaywallStates.Ready:
                    _view.SetVisibleLockPaywall(_paywallSettings.LockLink, false);
                    _view.SetVariantStartButton(0);
                    break;
            }
        }
        /// <summary>
        /// Scales the golden price by the share of the wait still left, capped at the full price,
        /// with 1 added below the cap. For example, price 10, a 30-minute wait and 900 seconds left
        /// give 5, so 6 is returned.
        /// </summary>
        private int GetPriceGoldenForPaid()
        {
            float p=GetTime()*_paywallSettings.PriceInGolden.Amount/(_paywallSettings.TimeForReady*60);
            if(p>= _paywallSettings.PriceInGolden.Amount)return _paywallSettings.PriceInGolden.Amount;
            return (int)p+1;
        }
        /// <summary>
        /// Sends the chosen level to analytics, loads it and opens the game window; Listen also
        /// calls it with level 0 on a first game.
        /// </summary>
        private void OnStartLevel()
        {
            D.Plain("OnSelect",_level).Blue.Log();
            Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.Menu,"{\"btn_lvl\": \""+_level+"\"}");
            _roomController.LoadLevel(_level);
            _transitions.Game.Fire();
        }
        /// <summary>
        /// Needs settings from an earlier ShowPaywall and enough silver. The price is spent, then
        /// the paywall is marked Paid and redrawn, which starts the countdown.
        /// </summary>
        private void OnPaidSilver()
        {
            if (_paywallSettings!=null&&_merchantController.Count("silver_tooths") >= _paywallSettings.PriceInSilver.Amount)
            {
                _merchantController.Spend("silver_tooths", _paywallSettings.PriceInSilver.Amount);
                RefreshLabelQuantityTeeth();
                _levelsController.SetPaywallState(_level,PaywallStates.Paid);
                ShowPaywall(_level);
            }
            
        }
        /// <summary>
        /// A golden payment is a video: on success, ResolveVideo applies AddMinusTime to a Paid
        /// paywall.
        /// </summary>
        private void OnPaidGolden()
        {
            D.Plain("Vidosik").Blue.Log();
            OnShowVideo();
        }
        /// <summary>
        /// Called by the view on each tick. Steps sound every 16 ticks while the man walks, and a
        /// pending scroll fires when its counter reaches 0. A Paid paywall shows its remaining
        /// seconds; at 0 or below it becomes Ready and is redrawn, which also stops the countdown.
        /// </summary>
        private void Tick()
        {
            if(_isManMoved)
            {
                PlaySoundSteps();
            }
            if(_needStartShowMapScroll>0)
            {
                _needStartShowMapScroll--;
                if(_needStartShowMapScroll ==0) _view.ScrollMap();
            }

            if(_visibleTime)
            {
                var  timeRead=GetTime();
                if(timeRead<=0)
                {
                    _levelsController.SetPaywallState(_level,PaywallStates.Ready);
                    ShowPaywall(_level);
                }
                else _view.ShowTime(timeRead);
            }
        }
        private void PlaySoundSteps()
        {
            _timeSteps++;
            if(_timeSteps<16)return;
            _timeSteps = 0;
            _view.PlaySoundStep();
        }
        /// <summary>
        /// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since the
        /// paywall's start time, and TimeForReady counts minutes. For example, 30 minutes with 600
        /// seconds gone leaves 1200; the result goes negative once the wait is over.
        /// </summary>
        private long GetTime()
        {
            var tiks= (DateTime.Now.Ticks-_levelsController.GetStartTimePaywall(_level))/10000000;
            return _levelsController.GetPaywallSettings(_level).TimeForReady*60-tiks;
        }
    }
}
