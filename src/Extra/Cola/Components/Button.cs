/*
 * Interactable button whose Value encodes its state for three kinds.
 */
using Extra.Cola.Enums;
using Extra.Cola.Interfaces;
using UnityEngine;

namespace Extra.Cola.Components
{
    public class Button : AbstractInteractable
    {
        [SerializeField]
        private ButtonType _kind;

        private bool _pressed;

        private int _tick;

        private double _value;

        public override void Interact()
        {
            switch (_kind)
            {
                case ButtonType.Click:
                    // Click sets Value to 1 now, and Update clears it after _tick counts down.
                    // Interact sets 2, Update goes to 1 and then 0, and the third Update resets
                    // Value.
                    _tick = 2;
                    Value = 1;
                    break;

                case ButtonType.Push:
                    // Push latches at 1, and nothing here resets it.
                    if (0d == Value) Value = 1;

                    break;

                case ButtonType.Toggle:
                    // Toggle flips between 1 and 0.
                    _pressed = !_pressed;
                    Value = _pressed ? 1 : 0;

                    break;
            }
        }
        
        private void Update()
        {
            if (_tick == 0 && ButtonType.Click == _kind && 1 == Value)
            {
                Value = 0;
            }
            else
            {
                _tick--;
            }
        }

        public override double Value
        {
            get => _value;
            set => _value = value;
        }
    }
}
