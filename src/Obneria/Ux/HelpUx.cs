/*
 * Controller for the help popup, which shows the localized help text chosen by SetIndexHelp and a
 * toggle that turns tutorials on or off. The toggle state is held in memory while the popup is
 * open. It is written to the "ShowHelp" preference only when Back is pressed, which then reopens
 * the game window. Game.ShowHelp reads that preference before showing any help.
 */
using Extra.Acme;
using Extra.Acme.Gui.Controllers;
using Plugins.Extensions.Zenject.Source.Usage;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Obneria.Gameplay;
using UnityEngine;
using System;
using Sounds = Obneria.Sources.Sounds;

namespace Obneria.Ux
{
    public class HelpUx : UxManager
    {
        private readonly HelpUI _view;

        private readonly Transitions _transitions;

        private readonly LocalizationManager _localization;

        private readonly RoomController _roomController;

        private int _indexHelp;

        private bool _isActiveHelp;

        public HelpUx(HelpUI view,Transitions transitions, LocalizationManager localization, RoomController roomController) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _localization = localization;
            _roomController = roomController;
        }

        public override void Listen()
        {
            _view.Listen(OnToggleHelp, OnBack);
            // A missing key defaults to 1, so tutorials start enabled.
            if (!PlayerPrefs.HasKey("ShowHelp"))
                PlayerPrefs.SetInt("ShowHelp", 1);
            _isActiveHelp = PlayerPrefs.GetInt("ShowHelp") == 1;
            D.Log("show help=", _isActiveHelp);
            _view.SetToggleShowHelp(_isActiveHelp);
        }

        private void OnBack()
        {
            // Toggling alone changes only _isActiveHelp; the stored value changes here.
            PlayerPrefs.SetInt("ShowHelp", _isActiveHelp ? 1 : 0);
            _transitions.Game.Fire();
        }

        /// <summary>
        /// The Tutorial_Off event is sent when the toggle turns tutorials off, with the room number
        /// one-based and padded to three digits, e.g. room 4 gives "005".
        /// </summary>
        private void OnToggleHelp(bool active)
        {
            _isActiveHelp = active;
            // Only switching off is reported; switching on sends no event.
            if (!_isActiveHelp)
            {
                string text = "{\"Tutorial_Off\":\"" + (_roomController.CurrentRoomIndex + 1).ToString("d3") + "\"}";
                AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.Action, text);
                D.Log("Send", text);
            }
        }

        public void SetIndexHelp(int index)
        {
            _indexHelp = index;
            try
            {
                // Text keys are "Text" plus the index, e.g. help 62 reads "Text62". If the lookup
                // throws, a single space is shown instead.
                _view.SetHelpText(_localization.Get("Help", "Text" + index));
            }
            catch (Exception)
            {
                _view.SetHelpText(" ");
            }
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        public class Transitions
        {
            public OpenSignal<Game> Game;

            [Inject]
            public Transitions(WindowManager window)
            {
                Game = window.Window<Game>();
            }
        }
    }
}
