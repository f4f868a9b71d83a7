/*
 * Pause window that forwards restart, skip, back, menu, music and sound presses to the caller's
 * callbacks. It also lets the caller set the skip label and the two toggle states. Listen and
 * Unlisten cover the same six controls.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Obneria.Ui
{
    public class Pause : Prefab
    {
        [SerializeField]
        private Components.Button _back;

        [SerializeField]
        private Components.Button _menu;

        [SerializeField]
        private Components.PushButton _restart;

        [SerializeField] 
        private Components.PushButton _skip;

        [SerializeField] 
        private UILabel _skipText;
        [SerializeField]
        private Components.ToggleButton _music;

        [SerializeField]
        private Components.ToggleButton _sound;

        public void Listen(Action onRestart,Action onSkip , Action onBack,Action onMenu,Action<bool> onMusic,
            Action<bool> onSound)
        {
            // Unlike Options, the music and sound toggles pass their bool state straight to the
            // callbacks.
            _music.Listen(onMusic);
            _sound.Listen(onSound);
            _skip.Listen(onSkip);
            _restart.Listen(onRestart);
            _back.Listen(onBack);
            _menu.Listen(onMenu);
        }

        public override void Unlisten()
        {
            _skip.Unlisten();
            _restart.Unlisten();
            _back.Unlisten();
            _menu.Unlisten();
            _music.Unlisten();
            _sound.Unlisten();
        }

        public void SetSkipText(string text)
        {
            _skipText.text = text;
        }
        
        /// <summary>
        /// musicEnable drives the music toggle and audioEnable drives the sound toggle.
        /// </summary>
        public void SetStatePlayers(bool musicEnable, bool audioEnable)
        {
            _music.SetState(musicEnable);
            _sound.SetState(audioEnable);
        }
    }
}
