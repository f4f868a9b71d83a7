/*
 * Pickable scene object whose click puts its thing into the StackContainer, fires OnPickUp and its
 * event, then hides it through Value. With drag and drop enabled, the object follows the mouse
 * instead. Releasing it over the target ItemInput's collider hides it and calls that input's
 * Action. A release with no movement falls back to a normal pick-up, and any other release tweens
 * it back to where it started.
 */
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Interfaces;
using Plugins.Extensions.Zenject;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Extra.Cola.Components
{
    [RequireComponent(typeof(Collider2D))]
    public class ItemInstance : AbstractInteractable
    {
        [SerializeField]
        private ThingType _item;

        [SerializeField]
        private bool _locked;

        [Inject]
        private StackContainer _inventory;
        [SerializeField]
        private UnityEvent _event;

        [Inject]
        private Backpack.Signals.OnPickUp _onPickUp;

        /// <summary>
        /// Mirrors Value; set by a pick-up or by writing Value.
        /// </summary>
        private bool _pickedUp;

        [Header("DragAndDrop")]
        [SerializeField]
        private bool _enableDragAndDrop;
        [SerializeField]
        private GameObject _targetForItem;

        /// <summary>
        /// Set in Start from _targetForItem when drag and drop stays enabled.
        /// </summary>
        private ItemInput _itemInput;

        private BoxCollider2D _target;
        private Vector3 _startPosition;

        private Vector2 _mousePosOnClick;
        private Vector2 _posObjectOnClick;
        private bool _isPress;
        /// <summary>
        /// Set by the trigger callbacks while this object overlaps _target.
        /// </summary>
        private bool _isArrived;

        public override double Value
        {
            get { return _pickedUp ? 1 : 0; }
            set
            {
                // Only 1 marks a pick-up and only 0 shows the object; any other value hides it
                // without marking it picked up.
                _pickedUp = value == 1;
                gameObject.SetActive(value == 0);
            }
        }

        public void SetLocked(bool state)
        {
            _locked = state;
        }

        public override void Interact()
        {
            if (_locked)
                return;

            // In drag mode, pick-up happens from Update's click path, which turns drag mode off
            // first.
            if (_enableDragAndDrop)
                return;

            // Put can fail when no cell has room, and the object then stays in the scene.
            if (_inventory.Put(_item))
            {
                Debug.Log(_item.Uid);
                _onPickUp.Fire(_item, transform.position);
                _event.Invoke();
                Value = 1;
            }
        }

        private void Start()
        {
            // Drag mode needs a target; without one it is switched off for this instance.
            if (_enableDragAndDrop == true && _targetForItem == null)
            {
                D.Plain("Need target gameobject with Trigger Collider 2d for drag and drop!!!!")
                .Red.Bold.Log();
                _enableDragAndDrop = false;
            }
            // Trigger callbacks need a Rigidbody2D on one of the pair, and zero gravity keeps the
            // object from falling.
            if (_enableDragAndDrop == true && gameObject.GetComponent<Rigidbody2D>() == null)
            {
                D.Plain("Need Rigidbody2d component with ZERO gravity for drag and drop!!!!")
                .Red.Bold.Log();
                _enableDragAndDrop = false;
            }
            if (_enableDragAndDrop == true)
            {
                _startPosition = transform.position;
                // Drop detection compares against the target's BoxCollider2D, so a collider of
                // another type never matches in OnTriggerEnter2D.
                _target = _targetForItem.GetComponent<BoxCollider2D>();
                _itemInput = _targetForItem.GetComponent<ItemInput>();
            }
        }

        private void Update()
        {
            // Only runs between OnMouseDown and the release.
            if (!_isPress)
                return;
            if (Input.GetMouseButton(0))
            {
                Vector2 currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Moves by the mouse's world-space delta since the press, so the grab offset is
                // kept.
                transform.position = _posObjectOnClick + (currentMousePosition - _mousePosOnClick);
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (_isArrived)
                {
                    gameObject.SetActive(false);
                    _itemInput.Action();
                }
                else
                {
                    // A missed drop within 0.0001 world units of the press counts as a click; any
                    // larger move tweens back to _startPosition over one second with DOTween's
                    // DOMove.
                    Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    var distance = Vector2.Distance(mousePosition, _mousePosOnClick);
                    if (distance < 0.0001f)
                    {
                        // Drag mode stays off afterwards so Interact isn't stopped by its own drag
                        // check.
                        _enableDragAndDrop = false;
                        Interact();
                    }
                    else
                        gameObject.transform.DOMove(_startPosition, 1f);
                }
                // Ends the drag whichever branch ran.
                _isPress = false;
            }
        }

        private void OnMouseDown()
        {
            // Locked items and items without drag mode ignore the press.
            if (!_enableDragAndDrop || _locked)
                return;

            _mousePosOnClick = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _posObjectOnClick = transform.position;
            _isPress = true;
            // A new drag starts off the target until a trigger enter says otherwise.
            _isArrived = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other == _target)
            {
                _isArrived = true;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            // Only leaving the target clears the flag.
            if (_isArrived && other == _target)
            {
                _isArrived = false;
            }
        }
    }
}
