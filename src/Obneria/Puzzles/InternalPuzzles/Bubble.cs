/*
 * Stores motion data for one bubble, which Bubbles writes, and reports mouse clicks to the
 * callback given in Listen, along with its slot index.
 */
using System;
using UnityEngine;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class Bubble : MonoBehaviour
    {
        /// <summary>
        /// Hidden from the Inspector because Bubbles assigns these fields when it spawns a bubble.
        /// </summary>
        [HideInInspector]
        public int Color;
        [HideInInspector]
        public float SpeedY;
        [HideInInspector]
        public float SpeedX;
        [HideInInspector]
        public float DeltaX;
        private Action<int> _action;
        private int _index;
        public void Listen(Action<int> action, int index)
        {
            _action = action;
            _index = index;
        }
        /// <summary>
        /// Needs Listen to have been called and a collider on the object; otherwise _action is null
        /// and the call throws.
        /// </summary>
        private void OnMouseDown()
        {
            D.Log("click");
            _action(_index);
        }
    }
}
