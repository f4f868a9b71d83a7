/*
 * Drives a keypad code lock. Keys from the view feed AddDigit, which keeps the latest digits in
 * _currentCode, shows them and tests them against the LockTrigger held in _lock. Listen asks for a
 * lock through GetLock when none is held, then resets and wires the view's digit, clear and back
 * actions. _lock must therefore be set before ResetPuzzle or AddDigit run. A wrong full-length
 * entry is reported to AppMetrica as an error event.
 */
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views.Codelock;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class CurbstoneLockController : UxManager, IPuzzle
    {
        private readonly CodelockBase _view;
        private LockTrigger _lock;
        private string _code;
        private string _currentCode = string.Empty;

        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.LevelStart _levelStart;
        private readonly QuestSignal.GetLock _getLock;

        [Inject]
        public CurbstoneLockController
        (
            CodelockBase view,
            NavigationSignal.OnBack onBack,
            QuestSignal.LevelStart levelStart,
            QuestSignal.GetLock getLock
        ) : base(view)
        {
            _onBack = onBack;
            _levelStart = levelStart;
            _getLock = getLock;
            _view = view;
        }

        public override void Listen()
        {
            D.Log("ListenCurbstone");
            // The lock is requested only while none is held; later Listen calls keep whatever
            // trigger SetLock stored.
            if (_lock == null) _getLock.Fire(this);
            if (_levelStart.NumHandlers == 0)
            {
                _levelStart.Listen(ResetPuzzle);
            }

            ResetPuzzle();
            _view.Listen(AddDigit, ResetCode, _onBack.Fire);
        }

        public void ResetCode()
        {
            // Once the lock is solved, the clear key leaves the "Unlocked" display in place.
            if (_lock.Solved) return;
            _currentCode = string.Empty;
            _view.Reset();
        }

        public void ResetPuzzle()
        {
            _lock.Reset();
            _currentCode = string.Empty;
            _view.Reset();
            // Besides clearing the entry, ResetPuzzle detaches itself from LevelStart whenever
            // that signal reports listeners.
            if (_levelStart.NumListeners > 0)
            {
                _levelStart.Unlisten(ResetPuzzle);
            }
        }

        public void SetLock(LockTrigger trigger)
        {
            // A trigger with the same Uid as the held one is ignored, so the held instance is
            // kept.
            if (_lock == null)
            {
                _lock = trigger;
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }

        public void AddDigit(string digit)
        {
            D.Log("Adddigit", digit);
            if (_lock.Solved) return;

            // Keeps a sliding window of the last Password.Length digits. With a four-digit
            // password and "1234" entered, Remove(0, 4 - 4 + 1) leaves "234", and the new digit
            // makes "2345".
            if (_currentCode.Length >= _lock.Password.Length)
            {
                _currentCode = _currentCode.Remove(0, _currentCode.Length - _lock.Password.Length + 1);
            }

            _currentCode += digit;
            _view.SetQueue(_currentCode, Color.black);
            D.Log("currentQueue", _currentCode);
            D.Log("currentPass", _lock.Password);
            if (!_lock.CheckPassword(_currentCode))
            {
                // Only a complete wrong entry is reported; shorter prefixes return silently. The
                // payload reads the last entry of _listTrueAction, so that list must hold at least
                // one action here.
                if (_currentCode.Length == _lock.Password.Length)
                {
                    Debug.Log("passwordFalse");
                    string parametrs = "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" +
                                       ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1] +
                                       "\":{\"Input_password\": \"Error\"}}}}";
                    Debug.Log(parametrs);
                    AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, parametrs);
                }


                return;
            }

            // Reached only when CheckPassword accepts the entry; the text is shown in a fixed
            // colour rather than the black used for digits.
            _view.SetQueue("Unlocked", new Color(0.06666667f, 0.2784314f, 0.02745098f));
        }
    }
}
