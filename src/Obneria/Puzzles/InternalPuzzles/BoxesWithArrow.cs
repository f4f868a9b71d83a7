/*
 * Checks that boxes are opened in the order given by _correctSequence. Each OpenBox appends the
 * box, and CheckCorrect compares the opened prefix with the sequence. Reaching the full length
 * while correct wins. A mismatch blocks input for 0.9 s, then Error closes every box, clears the
 * list and invokes _error. The colliders enforce the starting point: only box 0 is clickable until
 * a box is open. For example, with {0,2,1}, opening 0, 2, 1 wins, while 0 then 1 fails at index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class BoxesWithArrow : MonoBehaviour
    {
        [SerializeField]
        private int[] _correctSequence;
        [SerializeField]
        private UnityEvent _onWin;
        [SerializeField]
        private UnityEvent _error;
        [SerializeField]
        private GameObject[] _closed;
        [SerializeField]
        private GameObject[] _opened;
        private List<int> _openBoxes;
        /// <summary>
        /// Cleared during the error delay and after a win, so clicks in those periods are dropped.
        /// </summary>
        private bool _openPermit;
        
        private void Start()
        {
            _openBoxes = new List<int>();
            SetActiveBoxes(false);
            _openPermit = true;
        }

        public void OpenBox(int box)
        {
            if (!_openPermit)
                return;
            // The same box can be appended more than once; a repeat simply has to match the next
            // expected entry.
            _openBoxes.Add(box);
            SetActiveBoxes(true);
            if (CheckCorrect())
            {
                if (_openBoxes.Count == _correctSequence.Length)
                {
                    Win();
                }
            }
            else
            {
                _openPermit = false;
                StartCoroutine(WaitForShowError());
            }
        }

        private IEnumerator WaitForShowError()
        {
            yield return new WaitForSeconds(0.9f);
            Error();
            _openPermit = true;
        }

        /// <summary>
        /// Assumes _opened is at least as long as _closed, since both are indexed by the same i.
        /// </summary>
        private void Error()
        {
            for (var i = 0; i < _closed.Length; i++)
            {
                _closed[i].SetActive(true);
                _opened[i].SetActive(false);
            }
            _openBoxes.Clear();
            SetActiveBoxes(false);
            _error.Invoke();
        }

        private void Win()
        {
            SetActiveBoxes(false);
            _openPermit = false;
            _onWin.Invoke();
        }

        /// <summary>
        /// Enabling turns on every box collider. Disabling turns them all off, then turns box 0's
        /// back on, so only box 0 can be clicked.
        /// </summary>
        private void SetActiveBoxes(bool active)
        {
            for (var i = 0; i < _closed.Length; i++)
            {
                _closed[i].GetComponent<BoxCollider2D>().enabled = active;
            }
            if (!active)
                _closed[0].GetComponent<BoxCollider2D>().enabled = true;
        }
        /// <summary>
        /// Compares only the entries opened so far, so a correct partial sequence returns true.
        /// _openBoxes never grows past _correctSequence.Length, because the equal-length case
        /// either wins or fails.
        /// </summary>
        private bool CheckCorrect()
        {
            for (int i = 0; i < _openBoxes.Count; i++)
            {
                if (_openBoxes[i] != _correctSequence[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
