/*
 * Counts down _delay seconds and then shows the sprite once. It plays a clip, fades and scales the
 * sprite in over _fadeIn, shakes the main camera, and fires the "meet_monster" statistics
 * increment. With _playBackwards set, half a second after the fade-in it fades out over _fadeOut
 * and then invokes _event.
 */
using Acme.Statistics.Signals;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Gameplay.Widgets
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Screamer : MonoBehaviour
    {
        [SerializeField] float _delay;
        [SerializeField] AudioClip _scream;

        [Header("Fade Settings")] 
        [SerializeField] bool _playBackwards;
        [SerializeField] float _fadeIn;
        [SerializeField] float _fadeOut;

        [SerializeField] float _scale;

        [SerializeField] UnityEvent _event;

        [Inject] AudioPlayer _audioPlayer;
        [Inject] StatisticsIncrement _statisticsInc;

        SpriteRenderer _sprite;
        bool _activated;

        void Start()
        {
            _sprite = GetComponent<SpriteRenderer>();
            // Kept as transparent black until the countdown ends.
            _sprite.color = new Color(0, 0, 0, 0);
        }

        void Update()
        {
            if (_delay > 0)
            {
                // The serialized _delay itself is used up, so the countdown does not restart.
                _delay -= Time.deltaTime;
                return;
            }

            if (_activated)
                return;

            ShowScreamer();
            // Setting this after the first show keeps Update from showing it again.
            _activated = true;
        }

        void ShowScreamer()
        {
            _audioPlayer.Play(_scream);
            _sprite.color = new Color(1, 1, 1, 0.01f);
            _sprite.DOColor(new Color(1, 1, 1, 1), _fadeIn).OnComplete(CheckBackwards);
            _sprite.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            // A zero scale from the inspector is taken as 1, so the sprite grows from 0.1 to full
            // size.
            if (_scale == 0)
            {
                _scale = 1;
            }

            _sprite.transform.DOScale(new Vector3(_scale, _scale, _scale), _fadeIn);

            Camera.main.DOShakeRotation(_fadeIn, 0.5f, 10);
            _statisticsInc.Fire("meet_monster");
        }

        void HideScreamer()
        {
            // Fades toward transparent dark red before notifying listeners.
            _sprite.DOColor(new Color(0.5f, 0f, 0,0), _fadeOut).OnComplete(() => { _event.Invoke(); });
        }

        void CheckBackwards()
        {
            if (!_playBackwards)
                return;
            
            DOVirtual.DelayedCall(0.5f, HideScreamer);
        }
    }
}
