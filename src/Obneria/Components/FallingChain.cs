/*
 * Lets the player drag this object with the mouse inside a BoxCollider2D region, pulling it
 * downward from its start point. Releasing it beyond _distance fires _event once; otherwise it
 * tweens back to the start. Update starts a drag when the cursor is over this collider, then
 * follows the cursor plus the grab offset each frame while the drag is pressed and active. On
 * release it calls CheckTrigger. CheckMove shows the chain object once the drag passes half of
 * _distance.
 */
using DG.Tweening;
using Extra.Helpers;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Components
{
    public class FallingChain : MonoBehaviour
    {
        [SerializeField] protected BoxCollider2D _constrain;
        [SerializeField] GameObject _chain;
        [SerializeField] float _distance;
        /// <summary>
        /// Local start position captured in Start. Both the drag distance and the return target are
        /// measured from it.
        /// </summary>
        protected Vector3 _anchorPosition;
        protected Vector3 _previous;
        protected Vector3 _position;
        protected Vector3 _offset;
        protected bool _pressed = false;
        protected bool _triggered = false;
        protected bool _active = true;

        
        [SerializeField] protected UnityEvent _event;

        [Inject] InputHelper _inputHelper;

        bool _isStay = false;

        private void Start()
        {
            _anchorPosition = transform.localPosition;
        }

        private void EnableGreen()
        {
            if (_isStay)
            {
                return;
            }

            // Setting _isStay first makes _event fire at most once, and SetActive(false) stops
            // further dragging.
            _isStay = true;
            SetActive(false);
            _event.Invoke();

        }

        public void SetActive(bool state)
        {
            _active = state;
        }

        void SetPosition(Vector2 position)
        {
            Vector3 newPosition = Camera.main.ScreenToWorldPoint(position) + _offset;

            newPosition = ClampPositionCollider(newPosition);

            transform.position = newPosition;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && _inputHelper.Click(0))
            {
                if (GetComponent<Collider2D>().OverlapPoint(_inputHelper.CursorPosition()))
                {
                    // Keeps the grab point under the cursor, so the object does not jump its
                    // centre to the cursor.
                    _offset = this.transform.position - _inputHelper.CursorPosition();
                    _pressed = true;
                }
            }

            if (_pressed && _active)
            {
                var prevPosition = transform.position;
                SetPosition(Input.mousePosition);
                // Any upward step puts the position back to _anchorPosition, so the object can
                // only be pulled downward.
                if (transform.position.y > prevPosition.y)
                {
                    transform.position = _anchorPosition;
                }
                CheckMove();
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (_pressed && _active)
                {
                    CheckTrigger();
                    _pressed = false;
                }
            }
        }

        void CheckMove()
        {
            if (_chain == null) return;
            // With _distance 4, the chain shows once the object is more than 2 units from the
            // anchor.
            _chain.SetActive(Vector3.Distance(transform.localPosition, _anchorPosition) > _distance / 2);
        }

        public virtual void CheckTrigger()
        {
            if (Vector3.Distance(transform.localPosition, _anchorPosition) > _distance && !_triggered)
            {
                EnableGreen();
                SetActive(false);
            } else
            {
                // CheckMove runs on every tween update, so the chain hides as the object returns
                // past half distance.
                transform.DOLocalMove(_anchorPosition, 0.1f).SetEase(Ease.InQuad).OnUpdate(CheckMove);
            }
        }

        Vector3 ClampPositionCollider(Vector3 position)
        {
            // Bounds are the box's corners in world space; a size of 2 at x 0 limits x to -1..1.
            Vector3 min = _constrain.transform.TransformPoint(_constrain.size * -0.5f);
            Vector3 max = _constrain.transform.TransformPoint(_constrain.size * 0.5f);
            position.x = Mathf.Clamp(position.x, min.x, max.x);

            position.y = Mathf.Clamp(position.y, min.y, max.y);

            return position;
        }
    }
}
