using System;
using Extra.Acme.Gui.Interfaces;
using UnityEngine;
namespace Obneria.Ui
{
    /// <summary>
    /// Options window holding the back button and the sound and music toggles.
    /// </summary>
    public class Options : Prefab
    {
        [SerializeField]
        private Components.Button _back;

        [SerializeField]
        private Components.ToggleButton _sound;

        [SerializeField]
        private Components.ToggleButton _music;

        public void Set(bool sound,bool music)
        {
            _sound.SetState(sound);
            _music.SetState(music);
        }
        
        /// <summary>
        /// Only the back button gets a handler; onMusic and onSound are not attached to the toggles
        /// here.
        /// </summary>
        public void Listen(Func<bool> onMusic,Func<bool> onSound,Action onBack)
        {
            _back.Listen(onBack);
        }

        public override void Unlisten()
        {
            _music.Unlisten();
            _sound.Unlisten();
            _back.Unlisten();
        }
    }
}
