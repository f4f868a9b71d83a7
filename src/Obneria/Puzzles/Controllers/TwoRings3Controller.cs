/*
 * Connects the third two-ring lock view to a LockTrigger in the same way as the other ring
 * controllers. Listen fetches a lock through GetLock while none is held and wires two ring buttons
 * plus back navigation. Every finished ring move compares the view's sequence with the lock
 * password. On a match it unlocks and shows lights, then goes back. Open passes the settings'
 * NumberInCircles to the view.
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
    public class TwoRings3Controller : UxManager, IPuzzle, Acme.Gui.IOpen<TwoRingsSettings>
    {
        private readonly TwoRingsLock3 _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public TwoRings3Controller(TwoRingsLock3 view, 
                                  NavigationSignal.OnBack onBack, 
                                  QuestSignal.GetLock getLock) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        /// <summary>
        /// GetLock fires only when no lock is held, so repeated Listen calls do not request it
        /// again.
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
        /// _lock must already be set, because its Password is read on every move. The number
        /// argument is ignored.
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
        /// Only writes a log line; no puzzle state changes.
        /// </summary>
        public void ResetPuzzle()
        {
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
        }

        /// <summary>
        /// Unlock comes first, and back navigation is passed as the callback, so leaving happens
        /// after the lights finish.
        /// </summary>
        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }
        /// <summary>
        /// The first trigger is always accepted. After that it is replaced only when the Uid
        /// differs; an equal Uid keeps the current instance.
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
