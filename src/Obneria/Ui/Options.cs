/*
 * Options window with back, sound and music controls. Set shows stored settings on the toggles,
 * and Listen connects them to the caller.
 */
using System;
using Extra.Acme.Gui.Interfaces;
using UnityEngine;
namespace Obneria.Ui
{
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
        
        public void Listen(Func<bool> onMusic,Func<bool> onSound,Action onBack)
        {
            // The state the toggle passes in is ignored, and each press just calls the caller's
            // function.
            _music.Listen(state => onMusic());
            _sound.Listen(state => onSound());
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
