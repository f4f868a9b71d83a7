/*
 * Runs a sliding-tile puzzle on rows of three cells. _locations[i] holds the tile at position i,
 * tile 8 is the gap, and a win means every position i holds tile i. Open must run first: it stores
 * the settings, sets up the view and fills the board. This order matters because ResetPuzzle reads
 * _settings.StartPosition, and it also runs on the first SetLock and on every LevelStart signal.
 * Clicks reach OnCells, which swaps the clicked tile with an adjacent gap and redraws. On a win it
 * unlocks the lock and shows the lights before going back.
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
    public class BarleyBreakLockController2 : UxManager, IPuzzle, IOpen<BarleyLockSettings>
    {
        private readonly BarleyBreakLock2 _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private readonly QuestSignal.LevelStart _levelStart;
        private LockTrigger _lock;
        private int[] _locations;
        private BarleyLockSettings _settings;

        [Inject]
        public BarleyBreakLockController2(BarleyBreakLock2 view, NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock, QuestSignal.LevelStart levelStart) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
            _levelStart = levelStart;
        }

        public void SwapCells(int from, int to)
        {
            // A -1 from either finder means the clicked tile has no gap beside it, so nothing
            // moves.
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
            // The view's handlers are detached here along with the LevelStart listener, before the
            // base class unlistens.
            _view.Unlisten();
            base.Unlisten();
        }

        public void OnCells(int numberCell)
        {
            int emptyCell = findEmptyCell(numberCell);
            // The move sound plays on every click, even when no tile moves.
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
            // Rows are row-major with three cells each; % 3 guards the left and right checks, and
            // / 3 the up and down ones. Example: the centre tile at position 4 checks 3, 5, 1 and
            // 7 for tile 8 in that order, while a tile at position 0 only checks 1 and 3.
            if ((findCellLocation(forNumber) % 3 != 0) &&
                _locations[findCellLocation(forNumber) - 1] == 8)
            {
                return (findCellLocation(forNumber) - 1);
            }

            if ((findCellLocation(forNumber) % 3 != 2) &&
                _locations[findCellLocation(forNumber) + 1] == 8)
            {
                return (findCellLocation(forNumber) + 1);
            }

            if ((findCellLocation(forNumber) / 3 != 0) &&
                _locations[findCellLocation(forNumber) - 3] == 8)
            {
                return (findCellLocation(forNumber) - 3);
            }

            if ((findCellLocation(forNumber) / 3 != 2) &&
                _locations[findCellLocation(forNumber) + 3] == 8)
            {
                return (findCellLocation(forNumber) + 3);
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
            // A win needs the tile numbers 0 up to the board length minus one, in order.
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
            // A fresh array is made each time, so later swaps write into _locations and not into
            // the settings' StartPosition.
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
            // replaces it without a reset, and the same Uid is ignored.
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

        public void Open(BarleyLockSettings settings)
        {
            _settings = settings;
            _view.Initialiaze(settings);
            ResetPuzzle();
        }
    }
}
