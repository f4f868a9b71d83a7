/*
 * Runs a cell-swapping puzzle. _locations[i] holds the number of the cell standing at position i,
 * and the puzzle is solved when every position holds its own index. Open must come first, since it
 * stores the settings whose StartPosition ResetPuzzle copies. Two taps on the view select a pair
 * of cells; OnCells then swaps their positions and pushes the new layout to the view. While the
 * controller listens, LevelStart restores the start layout.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class MovedCellsController : UxManager, IPuzzle, IOpen<MovedCellsSettings>
    {
        private readonly MovedCellsLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private readonly QuestSignal.LevelStart _levelStart;
        private LockTrigger _lock;
        private int[] _locations;
        private MovedCellsSettings _settings;
        /// <summary>
        /// -1 means no cell is selected; any other value is the number of the first tapped cell.
        /// </summary>
        private int _alreadyPressed;

        [Inject]
        public MovedCellsController
        (
            MovedCellsLock view,
            NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock,
            QuestSignal.LevelStart levelStart
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
            _levelStart = levelStart;
        }

        public void SwapCells(int from, int to)
        {
            // findCellLocation returns -1 for an unknown cell number, and such a swap is skipped.
            if (from < 0 || to < 0) return;

            int temp = _locations[from];
            _locations[from] = _locations[to];
            _locations[to] = temp;

            _view.SetPositonCells(_locations);
        }

        public override void Listen()
        {
            if (_lock == null) _getLock.Fire(this);
            // Registered here and removed in Unlisten, so a level start rebuilds the layout only
            // while the puzzle listens.
            _levelStart.Listen(ResetPuzzle);
            _view.Listen(OnCells, _onBack.Fire);
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            _view.Unlisten();
            base.Unlisten();
        }

        public void OnCells(int numberCell)
        {
            // The first tap selects; the second swaps the two cells' positions and clears the
            // selection. Tapping the same cell twice swaps a position with itself, which only
            // deselects.
            if (_alreadyPressed == -1)
            {
                _alreadyPressed = numberCell;
                _view.SetAlreadyPressed(_alreadyPressed);
            }
            else
            {
                SwapCells(findCellLocation(numberCell), findCellLocation(_alreadyPressed));
                _alreadyPressed = -1;
                _view.SetAlreadyPressed(_alreadyPressed);
                _view.PlaySoundMoveCell();
                // With start [1,0,2], tapping cell 1 then cell 0 swaps positions 0 and 1, giving
                // [0,1,2], which IsWin accepts.
                if (IsWin())
                {
                    _lock.Unlock();
                    _view.ShowLights(_onBack.Fire);
                }
            }
        }

        private int findCellLocation(int numberCell)
        {
            for (int i = 0; i < _locations.Length; i++)
            {
                if (_locations[i] == numberCell) return i;
            }

            return -1;
        }

        public bool IsWin()
        {
            for (int i = 0; i < _locations.Length; i++)
            {
                if (_locations[i] != i) return false;
            }

            return true;
        }

        public void ResetPuzzle()
        {
            // A fresh copy keeps later swaps from altering the settings' StartPosition array.
            _locations = new int[_settings.StartPosition.Length];
            for (int i = 0; i < _settings.StartPosition.Length; i++)
            {
                _locations[i] = _settings.StartPosition[i];
            }

            _view.SetPositonCells(_locations);
            _alreadyPressed = -1;
            _view.SetAlreadyPressed(_alreadyPressed);
        }

        public void SetLock(LockTrigger trigger)
        {
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
                // This reset reads _settings, so Open must have run before the first lock arrives.
                ResetPuzzle();
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void Open(MovedCellsSettings settings)
        {
            _settings = settings;
            _view.Initialiaze(settings);
            ResetPuzzle();
        }
    }
}
