using System;
using DG.Tweening;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A door lock pin that steps through its local positions in turn; Position is the index of the
    /// current one.
    /// </summary>
    public class Pin : MonoBehaviour
    {
        [SerializeField] private Vector3[] _positions;

        public int Position { get; private set; }

        /// <summary>
        /// onDone runs when the pin has arrived.
        /// </summary>
        public void ChangePosition(Action onDone)
        {
            Position = (Position + 1) % _positions.Length;
            transform.DOLocalMove(_positions[Position], 0.3f).OnComplete(onDone.Invoke);
        }

        public void ResetPosition()
        {
            Position = 0;
            transform.localPosition = _positions[0];
        }
    }
}
