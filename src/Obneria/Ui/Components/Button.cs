/*
 * Base for clickable components. Listen stores a callback and registers BeforeClick on the object.
 * BeforeClick plays the injected press sound when both the player and the clip are present, then
 * calls the subclass's Click. Subclasses decide whether to call OnComplete, and OnComplete runs
 * the stored callback.
 */
using System;
using Extra.Acme.Helpers;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Obneria.Ui.Components
{
    public abstract class Button : MonoBehaviour
    {
        [Inject] protected Settings Parametres;
        
        private Action _callback;
        [Inject] private AudioPlayer _audioPlayer;

        public void Listen(Action action)
        {
            // A later Listen call replaces the earlier callback instead of adding a second one.
            _callback = action;
            UIEventListenerHelper.ListenClick(gameObject, BeforeClick);
        }

        public void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }

        private void BeforeClick()
        {
            if (_audioPlayer != null && Parametres.SoundOnPressed != null)
                _audioPlayer.Play(Parametres.SoundOnPressed);
            Click();
        }
        /// <summary>
        /// Subclasses must call OnComplete themselves for the listener to run.
        /// </summary>
        protected abstract void Click();

        protected virtual void OnComplete()
        {
            _callback?.Invoke();
        }

        [Serializable]
        public class Settings
        {
            public AudioClip SoundOnPressed;
        }
    }
}
