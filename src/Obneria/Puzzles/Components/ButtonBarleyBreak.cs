using System;
using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A numbered tile: a click reports its number, and SetPosition moves it to a slot of a
    /// four-column grid, 156 units apart, from (-310, 310).
    /// </summary>
    public class ButtonBarleyBreak : MonoBehaviour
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

        /// <summary>
        /// Only a tile that is not already in the slot gets a tween.
        /// </summary>
        public void SetPosition(int slot)
        {
            Vector3 position = GetSlotPosition(slot);
            if (transform.localPosition != position)
            {
                transform.DOLocalMove(position, 0.5f);
            }
        }

        protected virtual Vector3 GetSlotPosition(int slot)
        {
            return new Vector3(slot % 4 * 156 - 310, -(slot / 4) * 156 + 310, 0);
        }
    }
}
