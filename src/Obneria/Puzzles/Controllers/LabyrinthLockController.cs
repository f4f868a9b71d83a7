/*
 * Hosts a ball labyrinth whose layout comes from the prefab passed to Open. Listen requests a lock
 * if none is held, connects the back and win callbacks, places the ball points and resets the
 * view. Backing out closes the basis and stops the ball without unlocking. Winning closes the
 * basis, unlocks the trigger and goes back directly, with no lights.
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
    public class LabyrinthLockController : UxManager, IPuzzle, IOpen<GameObject>
    {
        private readonly LabyrinthLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public LabyrinthLockController
        (
            LabyrinthLock view,
            NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public void Open(GameObject prefab)
        {
            _view.SetBasis(prefab);
        }

        public override void Listen()
        {
            if (_lock == null) _getLock.Fire(this);
            // The ball points of this basis are set before the reset puts the ball on its start.
            _view.Listen(OnBack, Win);
            _view.SetPointsForBall();
            ResetPuzzle();
        }

        private void OnBack()
        {
            _view.CloseBasis();
            // The ball is stopped before the back signal fires.
            _view.StopBall();
            _onBack.Fire();
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        public void Win()
        {
            // Unlike the other wins here, no lights are shown; the back signal fires as soon as
            // the trigger is unlocked.
            _view.CloseBasis();
            _lock.Unlock();
            _onBack.Fire();
        }

        public void ResetPuzzle()
        {
            _view.ResetPuzzle();
        }

        public void SetLock(LockTrigger trigger)
        {
            // On the first trigger received the view is also reset; a later trigger with a
            // different Uid only replaces it.
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
                ResetPuzzle();
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }
    }
}
