/*
 * Shows a numbered help popup unless the player has turned help off. ShowHelp returns early when
 * the "ShowHelp" PlayerPrefs key exists and holds 0. Otherwise it passes _helpNumber to Game and
 * HelpUx, then fires the Help popup unless NoHelp.No is set. ShowHelpForLevel6 gates this on the
 * inventory holding both a Stick and a Blade.
 */
using System;
using Extra.Acme.Gui.Signals;
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Ux;
using UnityEngine;

namespace Obneria.Gameplay.Helpers
{
    public class HelpOpener : MonoBehaviour
    {

        [Inject] Transitions _transitions;
        [Inject] HelpUx _helpUx;
        [Inject] CellContainer _container;
        private bool _isShowHelp6;
        [SerializeField] private int _helpNumber;
        [Inject] Game _game;
        
        
        
        public void ShowHelp()
        {
            if (PlayerPrefs.HasKey("ShowHelp"))
            {
                if(PlayerPrefs.GetInt("ShowHelp") == 0)                 
                    return;
            }

            _game.ShowHelp(_helpNumber);
            _helpUx.SetIndexHelp(_helpNumber);
            if (NoHelp.No) return;
            _transitions.Help.Fire();

        }
        
        public void ShowHelpForLevel6()
        {
            // Both items must be in the container. The help then shows at most once per HelpOpener
            // instance.
            if (_container.Contains(new ThingType("Stick")) && _container.Contains(new ThingType("Blade")))
            {
                if (!_isShowHelp6)
                {
                    ShowHelp();
                    // Set even when ShowHelp returned early because help is off, so the check is
                    // not repeated.
                    _isShowHelp6 = true;
                }
            }
        }
        
        [Serializable]
        public class Transitions
        {
            public readonly OpenSignal<HelpUx> Help;
            
            [Inject]
            public Transitions(Extra.Acme.Gui.Controllers.WindowManager window)
            {
                Help = window.PopUp<HelpUx>();
            }
        }
    }
}
