/*
 * Variant of ItemInput that accepts any of several things, each with its own event at the same
 * index. Interact takes one unit of the first listed thing held by the selected inventory cell and
 * invokes the matching event. Count, Quantity and Value hold a fill level, but Interact doesn't
 * change it.
 */
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Interfaces;
using Plugins.Extensions.Zenject;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;

namespace Extra.Cola.Components
{
    public class ItemsInput : AbstractInteractable
    {
        /// <summary>
        /// The last accepted thing, exposed as Required; it stays default until an Interact
        /// succeeds.
        /// </summary>
        private ThingType _item;

        [SerializeField]
        private ThingType[] _items;
        [SerializeField]
        private int _neededQuantity = 1;
        [SerializeField]
        private int _currentCount;
        [SerializeField]
        private bool _removable;
        [SerializeField]
        private bool _locked;
        /// <summary>
        /// Parallel to _items: entry i here pairs with entry i there, so this needs at least as
        /// many entries.
        /// </summary>
        [SerializeField]
        private UnityEvent[] _events;
        private UnityEvent _event;

        [Inject]
        private StackContainer _inventory;
        [Inject]
        private Backpack.Signals.OnPickUp _onPickUp;
        [Inject]
        private Backpack.Signals.OnUse _onUse;

        public ThingType Required { get { return _item; } }

        public int Count
        {
            get { return _currentCount; }
            set { _currentCount = Mathf.Clamp(value, 0, _neededQuantity); }
        }

        public bool IsFull { get { return _currentCount == _neededQuantity; } }

        public int Quantity { get { return _neededQuantity; } }

        public override void Interact()
        {
            if (_locked) return;
            // Nothing happens without a selected inventory cell.
            if (_inventory.Selected() == null) return;

            // Earlier entries win when several could match.
            int index = OneOfItemContained();

            D.Log("index", index);
            if (index == -1)
                return;

            _item = _items[index];
            _event = _events[index];

            // Infinity items are used without being removed.
            if (!_inventory.Selected().Thing.Infinity)
                _inventory.Remove(_item);

            _onUse.Fire();

            _event.Invoke();
        }

        /// <summary>
        /// Returns the index into _items of the first thing held by the selected cell, or -1.
        /// </summary>
        private int OneOfItemContained()
        {
            for (int i = 0; i < _items.Length; i++)
            {
                if (_inventory.Selected().Contains(_items[i]))
                    return i;
            }
            return -1;
        }

        public override double Value
        {
            // Same ratio as ItemInput.Value; Quantity 4 with Count 1 gives 0.25.
            get { return Mathf.Clamp(Count / Mathf.Max((float)Quantity, 1f), 0f, 1f); }
            // Floors the result, so 0.6 with Quantity 4 sets Count 2.
            set { Count = Mathf.FloorToInt((float)value * Quantity); }
        }

        public void SetLocked(bool state)
        {
            _locked = state;
        }

        /// <summary>
        /// Replays the event chosen by the most recent successful Interact.
        /// </summary>
        public void Action()
        {
            _event.Invoke();
        }
    }
}
