/*
 * Lets the player drag the object with the mouse inside the rectangle of a BoxCollider2D. It fires
 * _event once when the object is released far enough from where it started. A click over the
 * object's own collider starts a drag and records the offset between the object and the cursor.
 * While pressed and active, the object follows the cursor each frame, and on release CheckTrigger
 * runs. CheckMove and CheckTrigger are virtual, so subclasses can react during the drag or change
 * the release test.
 */
using UnityEngine;
using UnityEngine.Events;
using Extra.Helpers;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Obneria.Gameplay.Widgets
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class SliderInput : MonoBehaviour
    {
        [SerializeField] protected BoxCollider2D _constrain;

        protected Vector3 _anchorPosition;
        protected Vector3 _previous;
        protected Vector3 _position;
        protected Vector3 _offset;
        protected bool _pressed;
        protected bool _triggered;
        protected bool _active = true;

        [Range(0, 1)]
        [SerializeField] protected float _triggerValue;
        [SerializeField] protected UnityEvent _event;

        [Inject] InputHelper _inputHelper;

        [SerializeField]
        float _radius = 1;

        void Start()
        {
            // The local position at Start is the anchor that CheckTrigger measures from.
            _anchorPosition = transform.localPosition;
        }

        public void SetActive(bool state)
        {
            _active = state;
        }

        void SetPosition(Vector2 position)
        {
            // Adding the offset keeps the grabbed point under the cursor instead of snapping the
            // object's center to it.
            Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(position) + _offset;

            cursorPosition = ClampPositionCollider(cursorPosition);
            transform.position = cursorPosition;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) &&
                _inputHelper.Click(0) &&
                GetComponent<Collider2D>().OverlapPoint(_inputHelper.CursorPosition()))
            {
                _offset = transform.position - _inputHelper.CursorPosition();
                _pressed = true;
            }

            if (_pressed && _active)
            {
                // This runs before the release check, so the frame the button goes up still moves
                // the object once.
                SetPosition(Input.mousePosition);
            }

            // Runs every frame the button is held, whether or not this object was grabbed.
            if (Input.GetMouseButton(0))
            {
                CheckMove();
            }

            if (Input.GetMouseButtonUp(0) && _pressed)
            {
                CheckTrigger();
                _pressed = false;
            }
        }

        public virtual void CheckMove()
        { }

        public virtual void CheckTrigger()
        {
            // The threshold is the box's diagonal times _triggerValue. Example: a 2×1 box
            // (diagonal ≈2.24) with _triggerValue 0.5 needs more than about 1.12 units from the
            // anchor. _triggered limits it to one firing.
            if (Vector3.Distance(transform.localPosition, _anchorPosition) > _constrain.size.magnitude * _triggerValue && !_triggered)
            {
                _event.Invoke();
                _triggered = true;
                // Deactivating stops any further dragging after the event.
                SetActive(false);
            }
        }

        /// <summary>
        /// Only x and y are clamped and z is kept; the box's offset is not applied, so the
        /// rectangle is centered on the collider's transform.
        /// </summary>
        Vector3 ClampPositionCollider(Vector3 position)
        {
            // The bounds are the box's corners in world space, as the position is.
            Vector3 min = _constrain.transform.TransformPoint(_constrain.size * -0.5f);
            Vector3 max = _constrain.transform.TransformPoint(_constrain.size * 0.5f);
            position.x = Mathf.Clamp(position.x, min.x, max.x);
            position.y = Mathf.Clamp(position.y, min.y, max.y);

            return position;
        }
    }
}
