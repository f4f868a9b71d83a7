/*
 * Solves a math lock shown by the MathLock view. Open hands the settings to the view, and Listen
 * requests a lock only while none is held and routes each view change to OnMove. When the lock's
 * CheckPassword2 accepts the view's current sequence, the trigger is unlocked and the lights play
 * before the back signal. ResetPuzzle only writes a log line.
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
    public class MathLockController : UxManager, IPuzzle, IOpen<MathLockSettings>
    {
        private readonly MathLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public MathLockController
        (
            MathLock view,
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
            _view.Listen(OnMove, _onBack.Fire);
        }

        private void OnMove()
        {
            D.Log("pass=", _view.GetCurrentSequence());
            D.Log("needpass=", _lock.Password);
            // The sequence goes to CheckPassword2 rather than being compared here, so the
            // acceptance rule is the LockTrigger's.
            if(_lock.CheckPassword2(_view.GetCurrentSequence()))
                OnWin();
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        public void ResetPuzzle()
        {
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only a trigger with a new Uid replaces the held one; setting a lock does not reset
            // the puzzle.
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

        public void Open(MathLockSettings settings)
        {
            D.Log("OPEN");
            _view.Initialiaze(settings);
        }
    }
}
