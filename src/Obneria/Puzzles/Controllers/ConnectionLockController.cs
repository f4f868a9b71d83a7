/*
 * Runs a connection puzzle whose solving is left to the view. Open passes the ConnectionSettings
 * to the view, and Listen gives the view OnWin and the back signal. OnWin unlocks the lock trigger
 * and shows the lights before going back, so SetLock, reached by firing GetLock in Listen, must
 * have set _lock first.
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
    public class ConnectionLockController : UxManager, IPuzzle, IOpen<ConnectionSettings>
    {
        private readonly ConnectionLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public ConnectionLockController(ConnectionLock view, NavigationSignal.OnBack onBack, QuestSignal.GetLock getLock) :
            base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public override void Listen()
        {
            if (_lock == null)
            {
                _getLock.Fire(this);
            }

            _view.Listen(OnWin, _onBack.Fire);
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
            // The first trigger is kept, and a later one replaces it only if its Uid differs;
            // nothing is reset either way.
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
            }
            else
            {
                if (_lock.Uid != trigger.Uid)
                {
                    _lock = trigger;
                }
            }
        }

        public void Open(ConnectionSettings settings)
        {
            D.Log("OPEN");
            _view.Initialiaze(settings);
        }
    }
}
