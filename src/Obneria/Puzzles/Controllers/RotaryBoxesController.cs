/*
 * Runs a rotating-boxes puzzle. Each entry of _locations is a box's rotation step from 0 to 3, and
 * the puzzle is solved when every box is back at 0. Open stores the start rotations from the
 * settings and sets up the view, and each Listen resets to those rotations. Each tap advances one
 * box by a step and checks for a win, which unlocks the trigger and shows the lights.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class RotaryBoxesController : UxManager, IPuzzle, IOpen<RotaryBoxesSettings>
    {
        private readonly RotaryBoxes _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;
        /// <summary>
        /// Start rotations taken in Open; ResetPuzzle copies them, so they must be set before any
        /// reset.
        /// </summary>
        private int[] _start_locations;
        private int[] _locations;

        [Inject]
        public RotaryBoxesController
        (
            RotaryBoxes view,
            NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public void RotateCell(int cell)
        {
            _locations[cell]++;
            // Steps wrap after 3, so four taps bring a box back to where it was.
            if (_locations[cell] > 3) _locations[cell] = 0;
            _view.SetRotationCells(_locations);
            _view.PlaySoundRotate();
        }

        public override void Listen()
        {
            if (_lock == null) _getLock.Fire(this);
            _view.Listen(OnCells, _onBack.Fire);
            // Every Listen restores the start rotations, so progress is not kept between openings.
            ResetPuzzle();
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        public void OnCells(int numberCell)
        {
            D.Log("numbercell", numberCell);
            RotateCell(numberCell);
            // With start [2,0,3], tapping box 0 twice (2 to 3 to 0) and box 2 once (3 to 0) makes
            // IsWin true.
            if (IsWin())
            {
                _lock.Unlock();
                _view.ShowLights(_onBack.Fire);
            }
        }

        public bool IsWin()
        {
            for (int i = 0; i < _locations.Length; i++)
            {
                if (_locations[i] != 0)
                {
                    D.Log("Не 0 в ", i);
                    return false;
                }
            }

            return true;
        }

        public void ResetPuzzle()
        {
            // A fresh array keeps taps from changing the stored start rotations.
            _locations = new int[_start_locations.Length];
            for (int i = 0; i < _start_locations.Length; i++)
            {
                _locations[i] = _start_locations[i];
            }

            _view.SetRotationCells(_locations);
        }

        public void SetLock(LockTrigger trigger)
        {
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
                // This reset needs _start_locations, so Open must run before the first lock
                // arrives.
                ResetPuzzle();
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void Open(RotaryBoxesSettings prefab)
        {
            _start_locations = prefab.GetStartRotateCells();
            _view.SetBasis(prefab);
            ResetPuzzle();
        }
    }
}
