/*
 * Controller for the gameplay window. Listen hands the cell container to the view, wires the
 * pause, tips, cell and tick callbacks, shows banners, and loads the current level when no room is
 * loaded. Each tick refreshes the level label and button visibility, advances input and the game
 * room, and in study rooms triggers timed tutorial help. Cell taps either select a cell or, while
 * components are selected for building, put the built item into the container. ShowHelp is gated
 * by the "ShowHelp" preference that HelpUx stores.
 */
using Extra.Acme;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Abstract;
using Extra.Cola.Controllers;
using DG.Tweening;
using Acme.Advertising;
using Acme.Localization.Controllers;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay;
using Obneria.Gameplay.Levels;
using Obneria.Sources;
using Obneria.Ui;
using UnityEngine;

namespace Obneria.Ux
{
    public class Game : UxManager
    {
        private readonly Ui.Game _view;

        private readonly GameRoom _game;

        private readonly Transitions _transitions;

        private readonly CellContainer _container;

        private readonly InputController _input;

        private readonly RoomController _roomController;

        private readonly BannerController _banners;

        private readonly HelpUx _helpUx;

        private readonly LocalizationManager _localizationManager;

        private readonly LevelsController _levelsController;

        private bool _isComplete;

        private readonly Components.BuildItems _buildItems;

        private bool isShowHelp61;

        private string _titleText;

        [Inject]
        public Game(Ui.Game view, GameRoom gameRoom, Transitions transitions, CellContainer container, InputController input,
            RoomController roomController, BannerController banners, HelpUx helpUx, LocalizationManager localizationManager,
            LevelsController levelsController) : base(view)
        {
            this._view = view;
            _game = gameRoom;
            _transitions = transitions;
            _container = container;
            _input = input;
            _roomController = roomController;
            _banners = banners;
            _helpUx = helpUx;
            _localizationManager = localizationManager;
            _levelsController = levelsController;
            _buildItems = new Components.BuildItems(_container);
        }

        public override void Listen()
        {
            _view.Set(_container.Container);
            _view.Listen(_transitions.Pause.Fire, _transitions.Tips.Fire, OnCell,Tick);

            _banners.Show();

            if (_roomController.CurrentRoom == null)
                _roomController.LoadCurrentLevel();

            // The title text is built once per Listen from the localized Level string. The level
            // number is passed separately on each tick.
            _titleText = _localizationManager.Get("Game", "Level") + " " + "0";
        }

        private void OnCell(int cell)
        {
            // While build items are active, the tapped cell is selected without deselecting
            // others. Once components are selected, the build name is read before
            // RemoveBuildItems, and then Put(0, ..., 1) adds a ThingType of that name. In ordinary
            // room 5 this also shows help 62.
            if (_buildItems.IsBuildItem())
            {
                _container.Select(cell);
                if (_buildItems.IsComponentsSelected())
                {
                    string nameForBuild = _buildItems.GetNameForBuild();
                    _buildItems.RemoveBuildItems();
                    D.Log("name=", nameForBuild);
                    _container.Put(0, new ThingType(nameForBuild), 1);

                    if (_roomController.IndexOrdinaryRoom == 5)
                    {
                        ShowHelp(62);
                    }
                }
            }
            else
            {
                _container.Deselect();
                _container.Select(cell);
            }
        }

        private void Tick()
        {
            if (!_isComplete)
            {
                // The level number is shifted by one for display, e.g. GetLevelNumber returning 0
                // shows 1. The pause button is hidden in room index 0, and the tips button is
                // hidden in study rooms.
                _view.SetLevelName(_titleText,_levelsController.GetLevelNumber(_roomController.CurrentRoomIndex) + 1);
                _view.ShowPauseButton(_roomController.CurrentRoomIndex != 0);
                _input.Tick();
                _game.Tick();
                _view.SetActiveTips(!_roomController.IsStudyRoom);
            }

            // This check sits outside the _isComplete guard. The equality test means help is
            // triggered only while TimeInLevel reads exactly 25, not on later ticks.
            if (_roomController.IsStudyRoom && _roomController.IndexOrdinaryRoom >=0 && _roomController.TimeInLevel == 25)
                NeedShowHelp();
        }

        private void NeedShowHelp()
        {
            // Rooms 3, 4 and 6 only show a hand hint, without the help popup. Rooms 0, 1, 2 and 5
            // go through ShowHelp with help 10, 20, 30 or 60, and any other index does nothing.
            switch (_roomController.IndexOrdinaryRoom)
            {
                case 0:
                    ShowHelp(10);
                    break;
                case 1:
                    ShowHelp(20);
                    break;
                case 2:
                    ShowHelp(30);
                    break;
                case 3:
                    _view.ShowHand(5);
                    break;
                case 4:
                    _view.ShowHand(6);
                    break;
                case 5:
                    ShowHelp(60);
                    break;
                case 6:
                    _view.ShowHand(8);
                    break;
            }
        }

        public void ShowHelp(int index)
        {
            // A stored ShowHelp value of 0, which HelpUx writes when tutorials are switched off,
            // skips both the text and the hand hint. When no key exists yet, help is shown.
            if (PlayerPrefs.HasKey("ShowHelp") && PlayerPrefs.GetInt("ShowHelp") == 0)
                return;
            _helpUx.SetIndexHelp(index);
            // NoHelp.No suppresses only the popup; the help text is still set and the hand hint
            // below still runs.
            if (!NoHelp.No)
                _transitions.Help.Fire();
            switch (index)
            {
                // Helps 10, 20 and 32 use the ordinary room index as the hand index, e.g. help 20
                // in room 1 shows hand 1. Indices not listed, such as 62, show no hand.
                case 32:
                case 10:
                case 20:
                    _view.ShowHand(_roomController.IndexOrdinaryRoom);
                    break;
                case 31:
                    _view.ShowHand(10);
                    break;
                case 60:
                    _view.ShowHand(7);
                    break;
                case 61:
                    _view.ShowHand(3);
                    break;
                case 80:
                    _view.ShowHand(4);
                    break;
                case 30:
                    _view.ShowHand(9);
                    break;
            }
        }

        public class Transitions
        {
            public readonly OpenSignal<Pause> Pause;

            public readonly OpenSignal<Tips> Tips;

            public readonly OpenSignal<HelpUx> Help;

            [Inject]
            public Transitions(WindowManager window)
            {
                Pause = window.Window<Pause>();
                Tips = window.PopUp<Tips>();
                Help = window.PopUp<HelpUx>();
            }
        }
    }
}
