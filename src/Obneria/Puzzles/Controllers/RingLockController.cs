/*
 * Runs a rotating-ring puzzle laid out from the prefab given to Open. Listen requests a lock on
 * every call, hooks ResetPuzzle to LevelStart and forwards the view's rotate, match and exit
 * events; Unlisten removes the LevelStart hook. A match plays the lights, marks the view solved
 * and unlocks the trigger. Exit goes back only when the view reports ready.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class RingLockController : UxManager, IPuzzle, IOpen<GameObject>
    {
        private readonly RingLock _view;
        private LockTrigger _lock;

        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.LevelStart _levelStart;
        private readonly QuestSignal.GetLock _getLock;

        [Inject]
        public RingLockController(
            RingLock view,
            NavigationSignal.OnBack onBack,
            QuestSignal.LevelStart levelStart,
            QuestSignal.GetLock getLock) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _levelStart = levelStart;
            _getLock = getLock;
        }

        public override void Listen()
        {
            // Fired on every Listen; SetLock keeps the held trigger when the Uid is unchanged.
            _getLock.Fire(this);
            _levelStart.Listen(ResetPuzzle);
            _view.Listen(RotateRing, OnMatch, OnExit);
        }

        private void OnExit()
        {
            // Exit requests are dropped while the view is not ready.
            if (_view.IsReady()) _onBack.Fire();
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            base.Unlisten();
            _view.Unlisten();
        }

        public void RotateRing(Transform ring)
        {
            _view.RotateRing(ring);
        }

        public void OnMatch()
        {
            _view.ShowLights(_onBack.Fire);
            _view.MarkSolved(true);
            _lock.Unlock();
        }

        public void ResetPuzzle()
        {
            // The trigger, the view's solved mark and the rings are all reset here, so a lock must
            // already be held.
            _lock.Reset();
            _view.MarkSolved(false);
            _view.ResetRings();
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only the first trigger received also resets the puzzle; a later one with a different
            // Uid just replaces it.
            if (_lock == null)
            {
                D.Log("Reset");
                _lock = trigger;
                ResetPuzzle();
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void Open(GameObject prefab)
        {
            _view.SetBasis(prefab);
        }
    }
}
