/*
 * A puzzle box that keeps its number for the click callback and turns to a given count of quarter
 * turns.
 */
using System;
using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A box turned clockwise by quarter turns; a click reports its number.
    /// </summary>
    public class ButtonRotaryBoxes : MonoBehaviour
    {
        private int _number;

        public void Listen(Action<int> onClick, int number)
        {
            _number = number;
            UIEventListenerHelper.ListenClick(gameObject, onClick, number);
        }

        public void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }

        public int GetNumber()
        {
            return _number;
        }

        public void SetRotate(int quarterTurns)
        {
            // The angle is absolute, not added on. For example, 2 gives -180 degrees, and
            // RotateMode.Fast takes the shortest way, so 5 ends where 1 does.
            transform.DOLocalRotate(new Vector3(0, 0, -90 * quarterTurns), 0.3f, RotateMode.Fast);
        }
    }
}
