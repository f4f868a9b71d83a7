/*
 * Plays a clip through the injected AudioPlayer. While _loop is set, Update replays the clip on
 * any frame where the player reports it is not playing.
 */
using UnityEngine;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Obneria.Gameplay.Widgets
{
    public class QuestSound : MonoBehaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] bool _loop;

        bool _playingLoop;

        [Inject] AudioPlayer _source;

        public void PlaySound()
        {
            _source.Play(_clip);
        }

        public bool IsPlaying()
        {
            return _source.IsPlaying();
        }

        public void StopSound()
        {
            // Only ends the replay in Update; a clip that is already playing finishes.
            _loop = false;
        }

        void Update()
        {
            if (!_loop) 
                return;

            if (IsPlaying()) 
                return;

            PlaySound();
        }
    }
}
