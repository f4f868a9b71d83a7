/*
 * Scene slot that consumes a required thing from the selected inventory cell. Interact either
 * accepts one unit, or hands one back when the slot is removable and nothing is selected.
 * Otherwise it plays the door sound and sends a JSON analytics event. Value exposes the fill level
 * as a 0 to 1 ratio.
 */
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Interfaces;
using Plugins.Extensions.Zenject;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;
using Obneria.Gameplay.Widgets;
using Extra.Acme;

namespace Extra.Cola.Components
{
    public class ItemInput : AbstractInteractable
    {
        [SerializeField]
        private ThingType _item = Item.None;
        [SerializeField]
        private int _neededQuantity = 1;
        [SerializeField]
        private int _currentCount;
        [SerializeField]
        private bool _removable;
        [SerializeField]
        private bool _locked;
        [SerializeField]
        private QuestSound _soundDoor;
        [SerializeField]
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
            // Clamped to 0.._neededQuantity; -1 sets no upper bound.
            set { _currentCount = Mathf.Clamp(value, 0, _neededQuantity == -1 ? int.MaxValue : _neededQuantity); }
        }

        /// <summary>
        /// Never true when _neededQuantity is -1, since Count can't be negative.
        /// </summary>
        public bool IsFull { get { return _currentCount == _neededQuantity; } }

        public int Quantity { get { return _neededQuantity; } }

        public override void Interact()
        {
            if (_locked) return;

            // Selected() is read from the StackContainer, and only the selected cell's thing is
            // checked.
            if (_inventory.Selected() != null && _inventory.Selected().Contains(_item))
            {
                if (Count < Quantity || Quantity == -1)
                {
                    // Infinity items are accepted without being taken out.
                    if (!_inventory.Selected().Thing.Infinity)
                        _inventory.Remove(_item);

                    // For unlimited slots Count stays as it is.
                    Count = Quantity == -1 ? Count : Count + 1;
                    _onUse.Fire();

                    _event.Invoke();
                }
            }
            else if (_removable && Count > 0 && _inventory.Selected() == null)
            {
                // Handing a unit back needs room in the inventory; if Put fails, Count and the
                // inventory are unchanged.
                if (_inventory.Put(_item))
                {
                    Count--;
                    _onPickUp.Fire(_item, transform.position);
                }
            }
            else
            {
                Debug.Log("Door");
                if (_soundDoor != null)
                {
                    _soundDoor.PlaySound();
                }
                // Nested JSON keyed by the level number and the last entry in ActionList's action
                // list, marking a closed door.
                var outcome = "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" + ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count-1] + "\":{\"open_door\": \"door_closed\"}}}}";
                Debug.Log(outcome);
                AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, outcome);
            }
        }

        public override double Value
        {
            // With Quantity 3 and Count 2 this gives 0.667. The Max keeps a Quantity of 0 or -1
            // from dividing by zero or going negative.
            get { return Mathf.Clamp(Count / Mathf.Max((float)Quantity, 1f), 0f, 1f); }
            // Floors the result, so setting 0.5 with Quantity 3 yields Count 1.
            set { Count = Mathf.FloorToInt((float)value * Quantity); }
        }

        public void SetLocked(bool state)
        {
            _locked = state;
        }

        /// <summary>
        /// Fires the event without touching the inventory or Count; ItemInstance calls it on a
        /// successful drop.
        /// </summary>
        public void Action()
        {
            _event.Invoke();
        }
    }
}
