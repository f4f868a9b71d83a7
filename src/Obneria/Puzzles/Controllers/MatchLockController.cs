/*
 * Checks a match arrangement in the MatchLock view. Open passes the settings to the view, and
 * Listen requests a lock when none is held and sends each move to OnMove. A win unlocks the
 * trigger and shows the lights before going back. ResetPuzzle only logs.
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
    public class MatchLockController : UxManager, IPuzzle, IOpen<MatchSettings>
    {
        private readonly MatchLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;

        [Inject]
        public MatchLockController
        (
            MatchLock view,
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
            D.Log(_view.GetCurrentSequence());
            // The win test compares the view's sequence with Password as an exact string, so they
            // must agree character for character; every other sequence leaves the puzzle open.
            if (_view.GetCurrentSequence().Equals(_lock.Password))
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
            // The first trigger is stored; a later one replaces it only when its Uid differs, and
            // no reset follows either way.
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

        public void Open(MatchSettings settings)
        {
            D.Log("OPEN");
            _view.Initialiaze(settings);
        }
    }
}
