/*
 * Lets the player drag an item with the mouse onto a target collider. OnMouseDown records the
 * pointer and object positions and starts the drag. Update moves the object by the pointer offset
 * while the button is held. On release there are three outcomes. If the item is over the target,
 * it is hidden and the target's action runs. A release with almost no movement counts as a tap and
 * interacts with the item. Any other release tweens the item back to where it began.
 */
using DG.Tweening;
using Extra.Cola.Components;
using UnityEngine;

namespace Obneria.Ui.Components
{
	[RequireComponent(typeof(ItemInstance))]
	public class ItemDragNDrop : MonoBehaviour
	{
		[SerializeField] private GameObject _targetForItem;

		private ItemInput _itemInput;
		private BoxCollider2D _target;
		private ItemInstance _itemInstance;
		/// <summary>
		/// Captured once in Start, so items always return to their first scene position, not to
		/// where the last drag began.
		/// </summary>
		private Vector3 _startPosition;
		private Vector2 _mousePosOnClick;
		private Vector2 _posObjectOnClick;
		/// <summary>
		/// Update does nothing until OnMouseDown sets this flag.
		/// </summary>
		private bool _isPress;
		/// <summary>
		/// Set by the 2D trigger callbacks and cleared on every new press.
		/// </summary>
		private bool _isArrived;

		private void Start()
		{
			_startPosition = transform.position;
			_target = _targetForItem.GetComponent<BoxCollider2D>();
			_itemInput = _targetForItem.GetComponent<ItemInput>();
			_itemInstance = GetComponent<ItemInstance>();
		}

		private void Update()
		{
			if (_isPress == false) return;
			if (Input.GetMouseButton(0))
			{
				var delta = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - _mousePosOnClick;
				// Adds the pointer's movement to the object's position at press time, so the grab
				// offset is kept and the object does not snap its centre to the cursor.
				transform.position = _posObjectOnClick + delta;
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (_isArrived)
				{
					D.Log("OK");
					gameObject.SetActive(false);
					_itemInput.Action();
				}
				else
				{
					var position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
					var len = Vector2.Distance(position, _mousePosOnClick);
					D.Log("len = ", len);
					// A release less than 0.0001 world units from the press point is treated as a
					// click, not a drag.
					if (len < 0.0001f)
					{
						_itemInstance.SetLocked(false);
						_itemInstance.Interact();
					}
					else
					{
						transform.DOMove(_startPosition, 1.0f);
					}
				}

				_isPress = false;
			}
		}

		private void OnMouseDown()
		{
			D.Log("Mouse click");
			_mousePosOnClick =
				(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			_posObjectOnClick = transform.position;
			_isPress = true;
			_isArrived = false;
			D.Log("x=", transform.localPosition.x);
			D.Log("y=", transform.localPosition.y);
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			// Assigns on every stay event, so contact with any other collider clears the flag.
			_isArrived = other == _target;
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if (other == _target) _isArrived = false;
		}
	}
}
