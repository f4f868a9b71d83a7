/*
 * Plays background music from the injected themes, with a volume stored in PlayerPrefs. Play
 * starts a random theme and sets _playing. Update restarts playback with another theme whenever
 * the current one ends while _playing is set. Setting Volume either stops or restarts the music.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.AudioManagers
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : MonoBehaviour
    {
        [System.Serializable]
        public class Settings
        {
            public AudioClip[] Themes;
        }

        /// <summary>
        /// Filled by field injection, so Get and RandomTheme depend on injection having run.
        /// </summary>
        [Inject] private Settings _settings;
        
        private bool _playing;
        private const string VolumeKey = "MusicVolume";

        private AudioSource _source;
        private float _volume = 1;

        public float Volume
        {
            get => PlayerPrefs.GetFloat(VolumeKey, 1);
            set
            {
                PlayerPrefs.SetFloat(VolumeKey, value);
                _volume = value;
                _source.volume = _volume;
                D.Log("Volume", _volume);
                // Stops only when the volume is near zero and music is playing. Otherwise Play
                // runs, and it starts a new theme if the volume is above 0; for example, setting
                // 0.05 while stopped still starts music.
                if (Math.Abs(_volume) < 0.1f && _playing)
                {
                    Stop();
                }
                else
                {
                    Play();
                }
            }
        }

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _volume = Volume;
            _source.volume = _volume;
        }

        public void Play()
        {
            if (Volume > 0)
            {
                // _playing is set before the null check, so Update keeps retrying once the source
                // exists.
                _playing = true;
                if (_source == null)
                {
                    return;
                }
                
                _source.clip = Get();
                _source.Play();
            }
        }

        public void Stop()
        {
            _playing = false;
            _source.Stop();
        }

        public bool Toggle()
        {
            Volume = Volume > 0 ? 0 : 1;
            return _volume > 0;
        }

        private AudioClip Get()
        {
            // Uses an empty name when no clip is assigned yet, so any theme can be chosen the
            // first time.
            var name = _source == null || _source.clip == null ? string.Empty : _source.clip.name;

            AudioClip clip = RandomTheme();

            // With more than one theme it rerolls until the name differs from the current clip, so
            // the same theme never plays twice in a row; with one theme it simply repeats.
            if (_settings.Themes.Length > 1)
            {
                while (name == clip.name)
                {
                    clip = RandomTheme();
                }
            }

            return clip;
        }

        private AudioClip RandomTheme()
        {
            return _settings.Themes[Random.Range(0, _settings.Themes.Length)];
        }
        
        private void Update()
        {
            // Covers both the end of a track and a Play call that happened before the source was
            // assigned.
            if (_playing && !_source.isPlaying)
            {
                Play();
            }
        }
    }
}
