/*
 * Tracks which levers are pressed in a bool array and fires _correctEvent once when the array
 * matches _correctSequence exactly. After that, _end makes every later press or release a no-op.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Components
{
    public class Levers : MonoBehaviour
    {
        [SerializeField] private bool[] _correctSequence;
        [SerializeField] private UnityEvent _correctEvent;

        private bool[] _sequence;
        private bool _end;

        private void Start()
        {
            _sequence = new bool[_correctSequence.Length];
            _end = false;
        }

        public void SetLeverPress(int number)
        {
            if (_end)
            {
                return;
            }
            // A lever can report before Start has run, so the array is built on demand.
            if (_sequence == null)
            {
                Start();
            }
            // number indexes _sequence and must be below _correctSequence.Length.
            _sequence[number] = true;
            CheckCorrect();
        }

        public void SetLeverUnPress(int number)
        {
            if (_end)
            {
                return;
            }
            if (_sequence == null)
            {
                Start();
            }
            _sequence[number] = false;
            CheckCorrect();
        }

        private void CheckCorrect()
        {
            if (!Correct())
            {
                return;
            }
            _end = true;
            D.Log("Correct!!!");
            _correctEvent.Invoke();
        }

        private bool Correct()
        {
            // Every position must match, including levers that must stay up. With the sequence
            // {true, false}, only lever 0 pressed alone succeeds.
            for (int i = 0; i < _correctSequence.Length; i++)
            {
                if (_sequence[i] != _correctSequence[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
