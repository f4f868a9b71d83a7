/*
 * Runs a sliding-tile puzzle on sixteen cells. _locations[i] holds the tile at position i, tile 15
 * is the gap, and the puzzle is solved when every position i holds tile i. A click from the view
 * goes through OnCells, which finds the gap beside the clicked tile, swaps the two, redraws and
 * checks for a win. A win unlocks the lock trigger and shows the view's lights before going back.
 * Listen fires GetLock when no lock is held, and the first lock given to SetLock, like each
 * LevelStart signal, refills the board from START_LOCATIONS.
 */
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.AudioControllers.Signals;
using Obneria.AudioControllers.SoundDatas;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class BarleyBreakLockController : UxManager, IPuzzle
    {
        private BarleyBreakLock _view;
        private NavigationSignal.OnBack _onBack;
        private QuestSignal.GetLock _getLock;
        private readonly QuestSignal.LevelStart _levelStart;
        private LockTrigger _lock;
        private int[] _locations;
        /// <summary>
        /// Scrambled starting layout that ResetPuzzle copies; the gap, tile 15, starts in the last
        /// position.
        /// </summary>
        private readonly int[] START_LOCATIONS = new[] { 9, 2, 5, 10, 13, 1, 14, 6, 3, 12, 4, 8, 7, 11, 0, 15 };

        [Inject]
        public BarleyBreakLockController(BarleyBreakLock view, NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock, QuestSignal.LevelStart levelStart) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
            _levelStart = levelStart;
        }

        public void SwapCells(int from, int to)
        {
            // findEmptyCell and findCellLocation return -1 when there is no gap beside the tile or
            // no such tile, so a click on a tile that cannot move changes nothing.
            if (from < 0 || to < 0)
            {
                return;
            }

            int temp = _locations[from];
            _locations[from] = _locations[to];
            _locations[to] = temp;
            _view.SetPositonCells(_locations);
        }

        public override void Listen()
        {
            // Gives a zero-filled board so later calls do not meet a null array before ResetPuzzle
            // fills it with the real layout.
            if (_locations == null)
            {
                _locations = new int[START_LOCATIONS.Length];
            }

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
            base.Unlisten();
        }

        public void OnCells(int numberCell)
        {
            int emptyCell = findEmptyCell(numberCell);
            // The move sound plays on every click, even when the tile cannot move.
            _view.PlaySoundMoveCell();
            SwapCells(findCellLocation(numberCell), emptyCell);
            if (IsWin())
            {
                _lock.Unlock();
                _view.ShowLights(_onBack.Fire);
            }
        }

        private int findEmptyCell(int forNumber)
        {
            // Positions are row-major in rows of four, and % 4 and / 4 keep each check from
            // stepping off an edge. Left, right, up and down are tried in that order. Example: the
            // tile at position 6 (row 1, column 2) checks positions 5, 7, 2 and 10 for tile 15.
            if ((findCellLocation(forNumber) % 4 != 0) && _locations[findCellLocation(forNumber) - 1] == 15)
            {
                return (findCellLocation(forNumber) - 1);
            }
            if ((findCellLocation(forNumber) % 4 != 3) && _locations[findCellLocation(forNumber) + 1] == 15)
            {
                return (findCellLocation(forNumber) + 1);
            }
            if ((findCellLocation(forNumber) / 4 != 0) && _locations[findCellLocation(forNumber) - 4] == 15)
            {
                return (findCellLocation(forNumber) - 4);
            }
            if ((findCellLocation(forNumber) / 4 != 3) && _locations[findCellLocation(forNumber) + 4] == 15)
            {
                return (findCellLocation(forNumber) + 4);
            }

            return -1;
        }

        private int findCellLocation(int numberCell)
        {
            for (int i = 0; i < _locations.Length; i++)
            {
                if (_locations[i] == numberCell)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool IsWin()
        {
            // The board is checked after every click, whether a tile moved or not.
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
            _locations = new int[START_LOCATIONS.Length];
            for (int i = 0; i < START_LOCATIONS.Length; i++)
            {
                _locations[i] = START_LOCATIONS[i];
            }

            _view.SetPositonCells(_locations);
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only the first trigger resets the board. A later trigger with another Uid is swapped
            // in without a reset, and one with the same Uid is ignored.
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
    }
}
