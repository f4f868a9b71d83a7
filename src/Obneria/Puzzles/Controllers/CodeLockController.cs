/*
 * Runs a keypad lock: each key press adds its string to the entered code, which is shown until it
 * reaches the lock trigger's password length and is then checked with CheckPassword2. A wrong code
 * sends an analytics error event, shows a localized error in red and clears the entry. A right
 * code shows the localized unlocked text, calls Unlock2 and goes back. Every SetLock and every
 * LevelStart signal resets both the lock and the entry. Once the lock is Solved, key presses and
 * the clear key do nothing.
 */
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Acme.Localization.Controllers;
using Obneria.AudioControllers.Signals;
using Obneria.AudioControllers.SoundDatas;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views;
using Obneria.Puzzles.Views.Codelock;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class CodeLockController : UxManager, IPuzzle
    {
        private readonly CodelockBase _view;
        private LockTrigger _lock;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private readonly QuestSignal.LevelStart _levelStart;
        private string _currentCode = string.Empty;
        private readonly LocalizationManager _localization;

        [Inject]
        public CodeLockController(CodelockBase view, NavigationSignal.OnBack onBack,
            QuestSignal.GetLock getLock, QuestSignal.LevelStart levelStart, LocalizationManager localization) : base(
            view)
        {
            _onBack = onBack;
            _getLock = getLock;
            _levelStart = levelStart;
            _localization = localization;
            _view = view;
        }

        public override void Listen()
        {
            if (_lock == null)
            {
                _getLock.Fire(this);
            }

            _levelStart.Listen(ResetPuzzle);
            _view.Listen(Act, ResetCode, _onBack.Fire);
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            base.Unlisten();
        }
        
        public void ResetCode()
        {
            // The clear key is ignored once solved; otherwise it empties the entry and plays the
            // same sound as a key press.
            if (_lock.Solved)
            { return; }
            _currentCode = string.Empty;
            _view.Reset();
            _view.PressKeySound(0);
        }
        
        public void ResetPuzzle()
        {
            // This needs _lock, so it cannot run before SetLock has supplied one.
            _lock.Reset();
            _currentCode = string.Empty;
            _view.Reset();
        }

        public void SetLock(LockTrigger trigger)
        {
            // Any trigger, the same or a new one, replaces _lock and resets the puzzle.
            _lock = trigger;
            ResetPuzzle();
        }

        public void Act(string digit)
        {
            if (_lock.Solved) { return; }
            AddDigit(digit);
            _view.PressKeySound(0);
        }

        public void AddDigit(string digit)
        {
            _currentCode += digit;
            // Only a code of exactly the password length is checked; shorter codes are kept and
            // shown in black.
            if (_currentCode.Length != _lock.GetLengthPassword()) { _view.SetQueue(_currentCode, Color.black); return; }
            if ( !_lock.CheckPassword2(_currentCode) )
            {
                // Builds a nested JSON object from the current level number and the last entry of
                // ActionList.Instance._listTrueAction, so that list must not be empty here.
                string eventText = string.Concat(
                    "{\"Level_number\":{\"",
                    ActionList.Instance._numberlevel,
                    "\":{\"",
                    ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1].ToString(),
                    "\":{\"Input_password\": \"Error\"}}}}");
                Debug.Log( eventText );
                AppMetrica.SendEventJson( AppMetrica.AppMetricaEvents.ErrorAction, eventText );
                _view.SetQueue( _localization.Get("Lock", "Error"), Color.red );
                // Sound 1 follows a wrong code, sound 2 a right one, and sound 0 each ordinary key
                // press.
                _view.PressKeySound(1);
                _currentCode = string.Empty;
            }
            else
            {
                D.Log("currentQueue", _currentCode);
                D.Log("currentPass", _lock.Password);
                _view.PressKeySound(2);
                _view.SetQueue( _localization.Get("Lock", "Unlocked"), new Color( 17f/255f, 71f/255f, 7f/255f, 1 ) );
                _lock.Unlock2();
                _onBack.Fire();
            }
        }
    }
}
