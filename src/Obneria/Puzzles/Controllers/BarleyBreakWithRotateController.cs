/*
 * Runs a rotation puzzle: each of five buttons turns the four tiles of one 2x2 square a quarter
 * turn, and the puzzle is solved when every position i holds tile i. The layout comes from
 * BarleyLockSettings through Open, which must run before ResetPuzzle because ResetPuzzle reads
 * _settings. The first SetLock and every LevelStart signal reset the board. A click reaches
 * OnCells, which rotates the square and redraws, and on a win unlocks the lock and shows the
 * lights before going back.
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
    public class BarleyBreakWithRotateController : UxManager, IPuzzle, IOpen<BarleyLockSettings>
    {
        private readonly BarleyBreakWithRotate _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private readonly QuestSignal.LevelStart _levelStart;
        private LockTrigger _lock;
        private int[] _locations;
        private BarleyLockSettings _settings;

        /// <summary>
        /// There is one row per button, so valid button numbers are 0 to 4. On a row-major grid
        /// four cells wide, each row lists a 2x2 square in the order top-left, top-right,
        /// bottom-right, bottom-left. Example: row 0 is positions 0, 1, 5 and 4.
        /// </summary>
        private int[,] _buttonsRotate = new int[,]
            {{0, 1, 5, 4}, {2, 3, 7, 6}, {5, 6, 10, 9}, {8, 9, 13, 12}, {10, 11, 15, 14}};

        [Inject]
        public BarleyBreakWithRotateController(BarleyBreakWithRotate view, NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock, QuestSignal.LevelStart levelStart) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
            _levelStart = levelStart;
        }

        public override void Listen()
        {
            if (_lock == null)
            {
                _getLock.Fire(this);
            }

            _levelStart.Listen(ResetPuzzle);
            _view.Listen(OnCells, _onBack.Fire);
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            _view.Unlisten();
            base.Unlisten();
        }

        public void OnCells(int numberButton)
        {
            D.Log("numbercell", numberButton);
            // The sound plays before the rotation on every click.
            _view.PlaySoundMoveCell();
            SwapCells(numberButton);

            if (IsWin())
            {
                _lock.Unlock();
                _view.ShowLights(_onBack.Fire);
            }
        }

        private void SwapCells(int numberButton)
        {
            // Each tile moves one step along its button's row, and the last moves back to the
            // first. For button 0, the tile at 0 goes to 1, 1 to 5, 5 to 4 and 4 to 0. The temp
            // copy keeps the fourth position's tile from being overwritten before it is put at the
            // first.
            int temp = _locations[_buttonsRotate[numberButton, 3]];
            _locations[_buttonsRotate[numberButton, 3]] = _locations[_buttonsRotate[numberButton, 2]];
            _locations[_buttonsRotate[numberButton, 2]] = _locations[_buttonsRotate[numberButton, 1]];
            _locations[_buttonsRotate[numberButton, 1]] = _locations[_buttonsRotate[numberButton, 0]];
            _locations[_buttonsRotate[numberButton, 0]] = temp;
            _view.SetPositonCells(_locations);
        }

        public bool IsWin()
        {
            for (int i = 0; i < _locations.Length; i++)
            {
                if (_locations[i] != i)
                {
                    return false;
                }
            }

            return true;
        }

        public void ResetPuzzle()
        {
            _locations = new int[_settings.StartPosition.Length];
            for (int i = 0; i < _settings.StartPosition.Length; i++)
            {
                _locations[i] = _settings.StartPosition[i];
            }

            _view.SetPositonCells(_locations);
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only the first trigger resets the board. A later trigger with a different Uid
            // replaces it without a reset.
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
                ResetPuzzle();
            }
            else
            {
                if (_lock.Uid != trigger.Uid)
                {
                    _lock = trigger;
                }
            }
        }

        public void Open(Obneria.Puzzles.Settings.BarleyLockSettings settings)
        {
            _settings = settings;
            _view.Initialiaze(settings);
            ResetPuzzle();
        }
    }
}
