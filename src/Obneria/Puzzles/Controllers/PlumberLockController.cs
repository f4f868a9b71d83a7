using Acme.Gui;
using DG.Tweening;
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
    /// <summary>
    /// Controller for the pipe puzzle: water flows from the top-left cell (0,0) and wins on
    /// reaching the bottom-right cell.
    /// </summary>
    public class PlumberLockController : UxManager, IPuzzle, IOpen<PlumberSettings>
    {
        private readonly PlumberLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public PlumberLockController
        (
            PlumberLock view,
            NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }


        public override void Listen()
        {
            if (_lock == null) _getLock.Fire(this);
            _view.Listen(OnCells, _onBack.Fire);
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        private void RotateCell(int x, int y)
        {
            _view.RotateCell(x, y);
            _view.PlaySoundRotate();
        }

        /// <summary>
        /// Mutable point; FillWaterCells copies coordinates field by field to keep prev1 and prev2
        /// separate from current.
        /// </summary>
        private class Point
        {
            public int X;
            public int Y;

            public Point(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// Clears all water, then traces one path from (0,0), filling each reached cell. Returns
        /// true only when the trace reaches the finish.
        /// </summary>
        private bool FillWaterCells()
        {
            for (int i = 0; i < _view.Settings.FieldSize; i++)
            {
                for (int j = 0; j < _view.Settings.FieldSize; j++)
                {
                    _view.FillWaterCell(i, j, false);
                }
            }

            Point current = new Point(0, 0);
            _view.FillWaterCell(current.X, current.Y, true);
            // -5 lies off the grid, so no real neighbour is excluded on the first step.
            Point prev1 = new Point(-5, -5);
            Point prev2 = new Point(-5, -5);
            Point finish = new Point(_view.Settings.FieldSize - 1, _view.Settings.FieldSize - 1);
            bool check = true;

            // Stops at the finish, when NextCell finds no exit (X == -1), or when the path comes back
            // to the source: each pipe has two openings, so a ring can only close there.
            while (check && (current.X != finish.X || current.Y != finish.Y))
            {
                prev2.X = prev1.X;
                prev2.Y = prev1.Y;
                prev1.X = current.X;
                prev1.Y = current.Y;
                // The exclusion point is prev2, the point stored two steps back on the path, not
                // the cell just left.
                current = NextCell(current, prev2);
                check = current.X != -1 && (current.X != 0 || current.Y != 0);
                if (check)
                {
                    D.Log("Fill", current.X, current.Y);
                    _view.FillWaterCell(current.X, current.Y, check);
                }
            }


            return current.X == finish.X && current.Y == finish.Y;
        }

        /// <summary>
        /// cell holds four openings in the order 0 up (Y-1), 1 right (X+1), 2 down (Y+1), 3 left
        /// . A move counts only if the neighbour is inside the grid and open on the facing
        /// side, e.g. right (1) needs the neighbour's left (3). Returns (-1,-1) when there is no
        /// exit.
        /// </summary>
        private Point NextCell(Point point, Point prev)
        {
            int[] cell = _view.GetCell(point.X, point.Y);

            for (int i = 0; i < cell.Length; i++)
            {
                Point next = new Point(point.X, point.Y);
                if (cell[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            next.Y--;
                            if (prev.X == next.X && prev.Y == next.Y) break;
                            if (next.Y >= 0 && _view.GetCell(next.X, next.Y)[2] == 1) return next;
                            break;
                        case 1:
                            next.X++;
                            if (prev.X == next.X && prev.Y == next.Y) break;
                            if (next.X < _view.Settings.FieldSize && _view.GetCell(next.X, next.Y)[3] == 1) return next;
                            break;
                        case 2:
                            next.Y++;
                            if (prev.X == next.X && prev.Y == next.Y) break;
                            if (next.Y < _view.Settings.FieldSize && _view.GetCell(next.X, next.Y)[0] == 1) return next;
                            break;
                        case 3:
                            next.X--;
                            if (prev.X == next.X && prev.Y == next.Y) break;
                            if (next.X >= 0 && _view.GetCell(next.X, next.Y)[1] == 1) return next;
                            break;
                    }
                }
            }

            return new Point(-1, -1);
        }


        private void OnCells(int numberCell)
        {
            // The cell id packs coordinates as x*100+y, e.g. 307 is (3,7); the field must stay
            // under 100 cells per side.
            int x = numberCell / 100;
            int y = numberCell % 100;
            D.Log("numbercell", numberCell);
            RotateCell(x, y);
            if (FillWaterCells()) OnWin();
        }

        public void ResetPuzzle()
        {
            _view.ResetPuzzle();
            // A start layout that is already solved unlocks at once.
            if (FillWaterCells()) OnWin();
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
            // Re-marks the source cell as filled after the check.
            _view.FillWaterCell(0, 0, true);
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }

        public void SetLock(LockTrigger trigger)
        {
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void Open(PlumberSettings settings)
        {
            _view.SetSettings(settings);
            ResetPuzzle();
        }
    }
}
