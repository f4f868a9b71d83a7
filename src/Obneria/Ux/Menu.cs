/*
 * Runs the main menu and decides where a launch goes: a game never played shows the menu, and any
 * other goes straight to the map. Listen first grants the first-launch silver and loads the daily
 * present, then preloads videos and shows banners. Starting a game resets the room's start level,
 * logs an analytics event and opens the game window.
 */
using System;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.DataService.Interfaces;
using Acme.Quests;
using Acme.Quests.Enums;
using Plugins.Extensions.Zenject.Source.Usage;
using Ui.CommonObjects;
using Obneria.Ux.Map;
using Obneria.Ux.Map.DailyPresents;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Signals;
using Extra.AudioManagers;
using Acme.Localization.Controllers;
using UnityEngine;
using  Obneria.Gameplay;
using Obneria.Gameplay.Levels;

namespace Obneria.Ux
{
    public sealed class Menu : UxManager
    {
        private readonly Transitions _transitions;
        private readonly global::Obneria.Ui.Menu _view;
        private readonly BannerController _banners;
        private readonly PaidAdvertise _adSdk;
        private readonly LocalizationManager _localizationManager;
        private readonly RoomController _roomController;
        private readonly global::Acme.Merchant.MerchantInventory _inventory;
        private readonly LevelsController _levelsController;
        private readonly IDataService _dataService;
        private readonly QuestManager _questManager;
        private readonly DailyPresent _dailyPresent;

        private bool _firstLaunch;
        public class Transitions
        {
            public readonly OpenSignal<Game> Game;
            public readonly OpenSignal<global::Obneria.Ux.Map.MapUx> Map;
            public readonly OpenSignal<Levels> Levels;
            public readonly OpenSignal<Options> Options;

            [Inject]
            public Transitions(WindowManager window)
            {
                Game = window.Window<Game>();
                Map = window.Window<global::Obneria.Ux.Map.MapUx>();
                Levels = window.Window<Levels>();
                Options = window.Window<Options>();
            }
        }

        [Inject]
        public Menu(Transitions transitions, global::Obneria.Ui.Menu view, BannerController banners, PaidAdvertise adSdk, 
            MusicPlayer player,LocalizationManager localizationManager,RoomController roomController,
            global::Acme.Merchant.MerchantInventory inventory,LevelsController levelsController,IDataService dataService,
            QuestManager questManager,DailyPresent dailyPresent)
            : base(view)
        {
            _transitions = transitions;
            _view = view;
            _banners = banners;
            _adSdk = adSdk;
            _localizationManager = localizationManager;
            _roomController = roomController;
            _inventory = inventory;
            _levelsController = levelsController;
            _dataService = dataService;
            _questManager = questManager;
            _dailyPresent = dailyPresent;
            // Music starts when the menu is constructed, not in Listen.
            player.Play();
        }

        public override void Listen()
        {
            // Only logs when the PlayerPrefs key manpos is missing.
            if(!PlayerPrefs.HasKey("manpos"))D.Log("DELETE ALLLLLLL!!!!");
            Init();
            _adSdk.Preload(Advertise.Chance);
            _adSdk.Preload(Advertise.Reward);
            _banners.Show();
            // A ready level 0 means no game has been played, so the menu buttons are wired, with
            // OnStartGame passed for both start callbacks. Otherwise the map opens at once.
            if(_levelsController.GetLevelState(0)== LevelStates.ReadyToPlay)
            {
                _view.Listen(OnStartGame, OnLevels,_transitions.Map.Fire,OnStartGame,_transitions.Options.Fire);
            }else
            {
                _transitions.Map.Fire();
            }
            // Beyond level 1 the start button reads Continue and a reward video is shown with its
            // result ignored; this also runs when the map was opened above.
            if (_roomController.MaxLevel > 1)
            {
                _view.ChangeTextStartGame(_localizationManager.Get("Pause", "Continue").ToUpper());
                _adSdk.Show(Advertise.Reward,x=>{} );
            }
            else
            {
                _view.ChangeTextStartGame(_localizationManager.Get("Menu", "Play").ToUpper());
            }
        }

        /// <summary>
        /// A missing FirstLaunch key marks a first launch, which grants 10 silver_tooths and is
        /// saved at once; the daily present is loaded and updated on every call.
        /// </summary>
        private void Init()
        {
            if (!_dataService.Has("FirstLaunch"))
            {
                _firstLaunch = true;
                D.Log("First launch");
                _dataService.SetBool("FirstLaunch", true);
                _inventory.Set(_inventory.Find("silver_tooths"), 10);
                _dataService.Save();
            }
            _dailyPresent.Load();
            _dailyPresent.Define();

        }

        /// <summary>
        /// The event text tells a continued game from a new one by the same MaxLevel test that sets
        /// the button label.
        /// </summary>
        private void OnStartGame()
        {
            string eventJson;
             if (_roomController.MaxLevel > 1)
            {
                eventJson="{\"btn_new\": \"Click Continue Game\"}";
            }else
            {
                eventJson="{\"btn_new\": \"Click New Game\"}";
            }
            _roomController.SetStartLevel();
            Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.Menu,eventJson);
            D.Log(eventJson);
            _transitions.Game.Fire();
            
        }

        private void OnLevels()
        {
            _transitions.Levels.Fire();
            
        }
    }
}
