/*
 * Runs a pin lock. Each pin click reports the pin's index to onPin, which can call MovePin. When a
 * pin finishes moving, SetReady rebuilds Queue from every pin's Position and passes it to the
 * check callback. _ready lets only one pin move at a time, and _solved freezes all pins once it is
 * set.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Puzzles.Components;
using UnityEngine;

namespace Obneria.Puzzles.Views
{
    public class DoorLock : Prefab
    {
        [SerializeField] private Pin[] _pins;
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;

        private Action<string> _onCheck;
        
        private bool _solved;
        private bool _ready=true;

        public string Queue { get; private set; }

        public void Listen(Action<int> onPin, Action onBack, Action<string> onCheck)
        {
            UIEventListenerHelper.ListenClick(_background, onBack);
            _lights.gameObject.SetActive(false);
            _onCheck = onCheck;
            for (int i = 0; i < _pins.Length; i++)
            {
                UIEventListenerHelper.ListenClick(_pins[i].gameObject, (index) => onPin(index), i);
            }
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_background);
            foreach (var p in _pins)
            {
                UIEventListenerHelper.UnlistenClick(p.gameObject);
            }
        }

        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);
        }

        public void MovePin(int index)
        {
            // Moves are ignored while a pin is still moving or after MarkSolved(true). SetReady,
            // passed as the ChangePosition callback, restores _ready.
            if (!_ready || _solved) return;
            _ready = false;
            _pins[index].ChangePosition(SetReady);
        }

        public void SetQueue()
        {
            Queue=string.Empty;
            foreach (var p in _pins)
            {
                // Positions are joined in pin order with no separator: values that print as 1, 0
                // and 2 give "102".
                Queue += p.Position.ToString();
            }
        }

        public void MarkSolved(bool state)
        {
            _solved = state;
        }

        public void ResetPins()
        {
            foreach (var p in _pins)
            {
                p.ResetPosition();
            }
        }

        public void SetReady()
        {
            SetQueue();
            _onCheck.Invoke(Queue);
            
            // _ready returns only after the check has run, so a handler that calls
            // MarkSolved(true) blocks further moves.
            _ready = true;
        }
    }
}
