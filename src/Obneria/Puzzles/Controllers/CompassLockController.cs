/*
 * Runs a path lock. The player moves a ball between neighbouring compass points, and each move
 * adds the point's Character to a code that keeps only the last Password.Length characters. After
 * each move the code is checked with CheckPassword2. A match shows the lights, handing OnClose and
 * Unlock2 to the view; a full-length mismatch sends an analytics error event. The _ready flag
 * blocks new moves until the view calls SetReady. Listen fires GetLock and resets every time, so
 * by then a lock trigger must be set for ResetPuzzle's _lock.Reset.
 */
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Obneria.AudioControllers.Signals;
using Obneria.AudioControllers.SoundDatas;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class CompassLockController : UxManager, IPuzzle
    {
        private readonly CompassLock _view;
        private LockTrigger _lock;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.LevelStart _levelStart;
        private readonly QuestSignal.GetLock _getLock; 
        private CompassPoint _currentPoint;
        private string _currentCode = string.Empty;
        /// <summary>
        /// This is false while a move is under way; only SetReady sets it back.
        /// </summary>
        private bool _ready = true;

        public CompassLockController(CompassLock view, NavigationSignal.OnBack onBack,
            QuestSignal.LevelStart levelStart, QuestSignal.GetLock getLock) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _levelStart = levelStart;
            _getLock = getLock;
        }

        public override void Listen()
        {
            _getLock.Fire(this);
            _levelStart.Listen(ResetPuzzle);
            _view.Listen(OnPoint, OnClose, SetReady);
            ResetPuzzle();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            base.Unlisten();
        }

        public void OnPoint(CompassPoint point)
        {
            // Falls back to the view's start point if no move or reset has set one.
            if (_currentPoint == null)
            {
                _currentPoint = _view.StartPoint;
            }
            // A move is taken only to a neighbour of the current point, and only while the lock is
            // unsolved and not waiting for SetReady.
            if (_lock.Solved || !_currentPoint.IsNeighbour(point) || !_ready)
            {
                return;
            }

            _ready = false;
            AddDirection(point);
            _view.MoveBall(point.transform.localPosition, 0.5f);
            _currentPoint = point;

            
            if (!_lock.CheckPassword2(_currentCode))
            {
                // Once the code is full length it stays that way, so every further wrong move
                // sends another event.
                if (_currentCode.Length == _lock.Password.Length)
                {
                    Debug.Log("passwordFalse");
                    string eventText =
                        "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" +
                        ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1]
                            .ToString() + "\":{\"Compass_input_password\": \"Error\"}}}}";
                    Debug.Log(eventText);
                    AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, eventText);
                }
            }
            else
            {
                D.Log("Show Light");
                _view.ShowLights(OnClose, _lock.Unlock2);
            }
        }

        public void AddDirection(CompassPoint point)
        {
            
            string character = point.Character;
            if (_lock.Solved) { return; }
            // Works as a sliding window: with a three-character password, code "abc" followed by
            // "d" becomes "bcd".
            if (_currentCode.Length >= _lock.Password.Length)
            {
                _currentCode = _currentCode.Remove(0, 1);
            }

            _currentCode += character;
        }

        public void SetReady()
        {
            // After a solved move this closes the lock screen, and it still re-arms input.
            if (_lock.Solved) { _onBack.Fire(); }

            _ready = true;
        }

        /// <summary>
        /// The current point goes back to the start so the next move is checked for being a
        /// neighbour of the start, and the code starts again from it.
        /// </summary>
        public void ResetPuzzle()
        {
            _lock.Reset();
            _currentCode = string.Empty;
            _currentPoint = _view.StartPoint;
            _view.ResetBall();
        }

        public void SetLock(LockTrigger trigger)
        {
            // Only the first trigger resets the puzzle. A later trigger with another Uid replaces
            // it without a reset.
            if (_lock == null)
            {
                _lock = trigger;
                ResetPuzzle();
            }
            else
            {
                if (_lock.Uid != trigger.Uid)
                {
                    _lock = trigger;
                }
            }
        }
    }
}
