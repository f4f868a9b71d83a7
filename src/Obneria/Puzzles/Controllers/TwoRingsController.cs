/*
 * Drives a two-ring combination lock. Button presses rotate ring 0 or ring 1 through the view.
 * After each rotation completes, the view's current sequence is compared with the password of the
 * LockTrigger obtained via the GetLock signal. A match unlocks the trigger and plays the view's
 * light effect, which then fires back navigation. Open passes the ring contents from
 * TwoRingsSettings to the view.
 */
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;

namespace Obneria.Puzzles.Controllers
{
    public class TwoRingsController : UxManager, IPuzzle, Acme.Gui.IOpen<TwoRingsSettings>
    {
        private readonly TwoRingsLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public TwoRingsController(TwoRingsLock view, 
                                  NavigationSignal.OnBack onBack, 
                                  QuestSignal.GetLock getLock) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        /// <summary>
        /// Asks for the lock only while none is held, then hooks the buttons and the back action to
        /// the view.
        /// </summary>
        public override void Listen()
        {
            if (_lock == null)
            {
                _getLock.Fire(this);
            }
            _view.Listen(OnButton1, OnButton2, _onBack.Fire);
        }

        private void OnButton1()
        {
            _view.MoveCircle(0, OnEndMove);
        }

        private void OnButton2()
        {
            _view.MoveCircle(1, OnEndMove);
        }

        /// <summary>
        /// Runs as the view's end-of-move callback. It needs _lock to be set, since Password is
        /// read unconditionally.
        /// </summary>
        private void OnEndMove(int number)
        {
            D.Log("need pass=", _lock.Password);
            if (_view.CurrentSequence().Equals(_lock.Password))
            {
                OnWin();
            }
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Logs only; it does not rotate the rings back or reset the lock.
        /// </summary>
        public void ResetPuzzle()
        {
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }
        /// <summary>
        /// A first trigger is stored as is. A later one replaces it only when its Uid differs.
        /// </summary>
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

        public void Open(TwoRingsSettings settings)
        {
            D.Log("OPEN");
            _view.Initialiaze(settings.NumberInCircles);
        }
    }
}
