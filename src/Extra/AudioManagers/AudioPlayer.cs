/*
 * Plays sound effects through the required AudioSource, with a volume stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Extra.AudioManagers
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        [System.Serializable]
        public class Settings
        {
            public AudioMixer Mixer;
        }

        private const string VolumeKey = "SoundVolume";

        private AudioSource _source;
        private float _volume = 1;

        public float Volume
        {
            // Reads the persisted value on every get and defaults to 1; the setter persists the
            // value, caches it and applies it to the source.
            get => PlayerPrefs.GetFloat(VolumeKey, 1);
            set
            {
                PlayerPrefs.SetFloat(VolumeKey, value);
                _volume = value;
                _source.volume = _volume;
            }
        }

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            // Only caches the stored volume, which gates Play; the source's own volume changes
            // only when Volume is set.
            _volume = Volume;
        }

        public void Play(AudioClip clip)
        {
            if (_volume > 0)
            {
                _source.PlayOneShot(clip);
            }
        }

        public bool Toggle()
        {
            // Any positive volume, such as 0.4, becomes 0, and 0 becomes 1.
            Volume = Volume > 0 ? 0 : 1;
            return _volume > 0;
        }

        public bool IsPlaying()
        {
            return _source.isPlaying;
        }
    }
}
