/*
 * Tweens a SpriteRenderer's color from a start color to an end color over _duration with DOTween,
 * either from Start or when Trigger is called. When the forward tween ends, _event fires. If
 * _loopBackwards is set, a second tween then returns to the start color and fires _eventBackwards.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Plugins.Extensions.NGUI.Scripts.UI;
using Extra.Acme.Helpers;

namespace Obneria.Gameplay.Widgets
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class QuestColor : MonoBehaviour
    {
        [SerializeField] Color _startColor;
        [SerializeField] Color _endColor;
        [SerializeField] AnimationCurve _curve;
        [SerializeField] AnimationCurve _curveBackwards;
        [SerializeField] float _duration;
        [SerializeField] bool _playAtStart;
        [SerializeField] bool _loopBackwards;
        [SerializeField] UnityEvent _event;
        [SerializeField] UnityEvent _eventBackwards;

        SpriteRenderer _renderer;

        void Start()
        {
            Initialize();

            if (!_playAtStart)
                return; 

            Trigger();
        }

        public void Initialize()
        {
            _renderer = GetComponent<SpriteRenderer>();
            // Overwrites the serialized start color with the sprite's current color, so both
            // tweens return to how the sprite looked at Start.
            _startColor = _renderer.color;
        }

        public void Trigger()
        {
            // Fetched again so Trigger still works if it is called before Start has set _renderer.
            _renderer = GetComponent<SpriteRenderer>();
            // Snapping to the start color makes a repeated Trigger restart from the beginning
            // rather than from the current color.
            _renderer.color = _startColor;

            _renderer.DOColor(_endColor, _duration).SetEase(_curve).OnComplete(AtColorEnd);
        }

        public void AtColorEnd()
        {
            _event.Invoke();

            if (_loopBackwards) 
            {
                _renderer.DOColor(_startColor, _duration).SetEase(_curveBackwards).OnComplete(_eventBackwards.Invoke);
            }
        }
    }
}
