/*
 * Runs a pin door lock. Listen requests a lock through GetLock, resets the pins and connects the
 * view's pin, back and queue callbacks. The view reports pin queues to CheckQueue, which tests
 * them with CheckPassword2. A match marks the view solved, unlocks the trigger and shows the
 * lights. A wrong full-length queue is sent to AppMetrica as an error event.
 */
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class DoorLockController : UxManager, IPuzzle
    {
        private DoorLock _view;
        private LockTrigger _lock;
        private string _currentQueue = string.Empty;

        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.LevelStart _levelStart;
        private readonly QuestSignal.GetLock _getLock;

        public DoorLockController(
            DoorLock view,
            QuestSignal.LevelStart levelStart,
            QuestSignal.GetLock getLock,
            NavigationSignal.OnBack onBack) : base(view)
        {
            _view = view;
            _levelStart = levelStart;
            _getLock = getLock;
            _onBack = onBack;
        }

        public override void Listen()
        {
            D.Log("Start");
            // Requested on every Listen, even when a lock is already held; SetLock keeps the
            // existing trigger when the Uid matches.
            _getLock.Fire(this);
            // ResetPuzzle uses _lock, so a lock must be held by the time it runs.
            ResetPuzzle();
            _view.Listen(MovePin, _onBack.Fire, CheckQueue);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _view.Unlisten();
        }

        public void CheckQueue(string queue)
        {
            D.Log("CheckPass", queue);
            if (!_lock.CheckPassword2(queue))
            {
                // Partial queues return without reporting; only a wrong queue of full password
                // length is logged. The payload reads the last item of _listTrueAction, which must
                // not be empty.
                if (queue.Length == _lock.Password.Length)
                {
                    Debug.Log("passwordFalse");
                    string parametrs = "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" +
                                  ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1] +
                                  "\":{\"DoorLock_input_password\": \"Error\"}}}}";
                    Debug.Log(parametrs);
                    AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, parametrs);
                }

                return;
            }

            // The view is marked solved before OnWin unlocks the trigger and plays the lights.
            _view.MarkSolved(true);
            OnWin();
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }

        public void MovePin(int index)
        {
            _view.MovePin(index);
        }

        public void ResetPuzzle()
        {
            _lock.Reset();
            _view.MarkSolved(false);
            _view.ResetPins();
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only the first trigger received resets the puzzle; a later trigger with a new Uid
            // replaces it without resetting the pins.
            if (_lock == null)
            {
                _lock = trigger;
                ResetPuzzle();
            }
            else if (_lock.Uid != trigger.Uid)
            {
                _lock = trigger;
            }
        }
    }
}
