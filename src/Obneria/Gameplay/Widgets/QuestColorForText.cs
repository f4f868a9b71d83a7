/*
 * Runs the same forward and optional backward color tween as the sprite version, but on an NGUI
 * UILabel. _event fires after the forward tween and _eventBackwards after the return.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Plugins.Extensions.NGUI.Scripts.UI;
using Extra.Acme.Helpers;

namespace Obneria.Gameplay.Widgets
{
    [RequireComponent(typeof(UILabel))]
    public class QuestColorForText : MonoBehaviour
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

        UILabel _renderer;

        void Start()
        {
            Initialize();

            if (!_playAtStart)
                return; 

            Trigger();
        }

        /// <summary>
        /// Private, so only Start captures the label's current color; a Trigger that runs before
        /// Start uses the serialized _startColor.
        /// </summary>
        void Initialize()
        {
            _renderer = GetComponent<UILabel>();
            _startColor = _renderer.color;
        }

        public void Trigger()
        {
            _renderer = GetComponent<UILabel>();
            // Resetting first makes repeated triggers always start from the start color.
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
