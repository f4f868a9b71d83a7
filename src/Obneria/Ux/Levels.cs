/*
 * Controller for the level list. Selecting a level reports the chosen index to AppMetrica, opens
 * the game window and then asks the room controller to load that level. The back action opens the
 * main menu window.
 */
using Extra.Acme;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Gameplay;
using Obneria.Ui;

namespace Obneria.Ux
{
    public class Levels : UxManager
    {
        private readonly Ui.Levels _view;

        private readonly Transitions _transitions;

        private readonly RoomController _roomController;

        public Levels(Ui.Levels view, Transitions transitions, RoomController roomController) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _roomController = roomController;
        }

        public override void Listen()
        {
            _view.Listen(OnSelect, _transitions.Menu.Fire);
        }

        private void OnSelect(int index)
        {
            D.Log("OnSelect",index);
            // The index is inserted as a JSON string, e.g. level 3 gives {"btn_lvl": "3"}.
            string text = "{\"btn_lvl\": \"" + index + "\"}";
            AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.Menu, text);

            _transitions.Game.Fire();
            _roomController.LoadLevel(index);
        }
        
        public class Transitions
        {
            public readonly OpenSignal<Menu> Menu;

            public readonly OpenSignal<Game> Game;

            [Inject]
            public Transitions(WindowManager window)
            {
                Menu = window.Window<Menu>();
                Game = window.Window<Game>();
            }
        }
    }
}
