/*
 * Moves, scales, rotates or fades its GameObject with DOTween, and each public trigger starts its
 * tweens over _duration. Most triggers invoke _event on completion. Start begins a rotation by
 * itself when _rotateTo is nonzero and at most 360. _direction flips on every rotation, so
 * successive calls swing to opposite signs.
 */
using Extra.Acme.MobilePlatform.FullscreenMonitor;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Obneria.Gameplay.Widgets
{
    public class QuestMove : MonoBehaviour
    {
        [SerializeField] Transform _targetPosition;
        [SerializeField] float _duration;
        [SerializeField] Ease _ease;
        [SerializeField] float _scaleTo;
        [SerializeField] float _rotateTo;
        [SerializeField] UnityEvent _event;

        int _direction = 1;

        public void Trigger()
        {
            // Calls MoveToPosition on every tween update, with a value going from 0 to 1.
            DOVirtual.Float(0, 1, _duration, MoveToPosition);
        }
        
        /// <summary>
        /// Each update starts a new DOMove toward the target, and _event fires once the progress
        /// value reaches 1.
        /// </summary>
        public void MoveToPosition(float complitance)
        {
            transform.DOMove(_targetPosition.position, _duration).SetEase(_ease);
            if (complitance >= 1)
            {
                _event.Invoke();
            }
        }
        
        public void TriggerMoveToTarget(Transform target)
        {
            _targetPosition = target;
            TriggerMove();
        }
        
        public void TriggerMove()
        {
            transform.DOMove(_targetPosition.position, _duration).OnComplete(_event.Invoke);
        }

        public void TriggerScale()
        {
            transform.DOScale(_scaleTo, _duration).OnComplete(_event.Invoke);
        }

        public void TriggerAlpha()
        {
            // Fades to 70% opacity and also sets the RGB channels to white.
            GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.7f), _duration).OnComplete(_event.Invoke);
        }
        
        public void TriggerAlpha1()
        {
            gameObject.SetActive(true);
            // Reactivated and set to transparent white before fading in; _event is not invoked
            // here.
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0);
            GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), _duration);
        }
        
        public void TriggerRotate()
        {
            // Example: with _rotateTo 30, the first call (from Start) turns to -30°, the next to
            // +30°, then back to -30°.
            _direction = -_direction;
            transform.DORotate(new Vector3(0f,0,_direction * _rotateTo), _duration).SetEase(_ease).OnComplete(_event.Invoke);            
        }
        
        public void TriggerMoveAndRotate()
        {
            transform.DOMove(_targetPosition.position, _duration).SetEase(_ease).OnComplete(_event.Invoke);
            // Scale and rotation run alongside the move for the same duration; only the move
            // reports completion.
            transform.DOScale(_scaleTo, _duration);
            transform.DORotate(new Vector3(0f, 0f, _rotateTo), _duration).SetEase(_ease);
        }

        void Start()
        {
            if (_rotateTo == 0 || _rotateTo > 360)
            {
                return;
            }
            TriggerRotate();
        }
    }
}
