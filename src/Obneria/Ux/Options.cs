/*
 * Runs the options screen: its buttons toggle music and sound and return to the menu, and each
 * time it is shown the toggles are set from whether each volume is above zero.
 */
using Extra.Acme.Gui.Interfaces;
using Extra.AudioManagers;
using Plugins.Extensions.Zenject.Source.Usage;
using Ui.Menu;
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Signals;

namespace Obneria.Ux
{
    public sealed class Options : UxManager
    {
        private readonly global::Obneria.Ui.Options _view;
        private readonly Transitions _transitions;
        private readonly AudioPlayer _audio;
        private readonly MusicPlayer _music;

        public class Transitions
        {
            public readonly OpenSignal<Menu> Menu;

            [Inject]
            public Transitions(WindowManager window)
            {
                Menu = window.Window<Menu>();
            }
        }

        public Options(global::Obneria.Ui.Options view, Transitions transitions, AudioPlayer audio, MusicPlayer music)
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _audio = audio;
            _music = music;
        }

        public override void Listen()
        {
            _view.Listen(_music.Toggle, _audio.Toggle, _transitions.Menu.Fire);
        }

        /// <summary>
        /// A volume of exactly 0 shows as off.
        /// </summary>
        public override void Show()
        {
            base.Show();
            _view.Set(_audio.Volume > 0f, _music.Volume > 0f);
        }
    }
}
