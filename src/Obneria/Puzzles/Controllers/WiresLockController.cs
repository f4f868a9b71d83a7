/*
 * Runs a wire-connecting lock. The player selects a colour and then enables a wire. The wire is
 * enabled only if its colour matches the selection; a match increments _wires, and four matches
 * unlock the LockTrigger and go back. A mismatch sends an error event to AppMetrica instead.
 * Listen fires GetLock every time and subscribes ResetPuzzle to LevelStart; Unlisten removes that
 * subscription before the base cleanup. The first SetLock also resets the puzzle, so state starts
 * clean once a lock is held.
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
    public class WiresLockController : UxManager, IPuzzle
    {
        private LockTrigger _lock;
        private readonly WiresLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.OpenLock _onOpen;
        private readonly QuestSignal.LevelStart _levelStart;
        private readonly QuestSignal.GetLock _getLock;
        private int _wires;
        /// <summary>
        /// Holds the enum's default value until SelectWire is first called.
        /// </summary>
        private WiresLock.WireColor _selected;


        public WiresLockController(WiresLock view, 
                                   NavigationSignal.OnBack onBack,
                                   QuestSignal.OpenLock onOpen,
                                   QuestSignal.GetLock getLock,
                                   QuestSignal.LevelStart levelStart) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _onOpen = onOpen;
            _getLock = getLock;
            _levelStart = levelStart;
        }

        public override void Listen()
        {
            _getLock.Fire(this);
            _levelStart.Listen(ResetPuzzle);
            _view.Listen(EnableWire, SelectWire, _onBack.Fire);
        }

        public override void Unlisten()
        {
            _levelStart.Unlisten(ResetPuzzle);
            base.Unlisten();
        }

        public void SelectWire(WiresLock.WireColor color)
        {
            _selected = color;
            _view.SelectWire(color);
            D.Log("Selected Wire", color);
        }

        /// <summary>
        /// A wrong colour changes nothing in the puzzle and only reports the error.
        /// </summary>
        public void EnableWire(WiresLock.WireColor color)
        {
           
            if (color != _selected)
            {
                Debug.Log("passwordFalse");
                // Builds the JSON by concatenation. With level 3 and last action A it yields
                // {"Level_number":{"3":{"A":{"WiresLock_input_password": "Error_color"}}}}.
                // _listTrueAction must be non-empty, because Count - 1 is used as an index.
                var playerAction = "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" + ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1].ToString() +
                "\":{\"WiresLock_input_password\": \"Error_color\"}}}}";
                Debug.Log(playerAction);
                AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, playerAction);

                return;
                
            }
            _view.EnableWire(_selected);
            _wires++;
            // An exact count of 4 unlocks; the shown code has no per-colour check for repeats.
            if (_wires == 4)
            {
                _lock.Unlock();
                _onBack.Fire();
            }
        }

        /// <summary>
        /// Needs _lock to be set, since it calls Reset on it; a LevelStart before SetLock would
        /// reach this with a null lock.
        /// </summary>
        public void ResetPuzzle()
        {
            _lock.Reset();
            _view.ResetWires();
            _wires = 0;
        }

        /// <summary>
        /// Only the first trigger triggers a reset. A trigger with a different Uid replaces the
        /// lock without resetting wires or count.
        /// </summary>
        public void SetLock(LockTrigger trigger)
        {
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
