using Plugins.Extensions.Zenject.OptionalExtras.Signals;

namespace Extra.Acme.Gui.Signals
{
    public class NavigationSignal
    {
        /// <summary>
        /// Closes the popup on top; with no popup open it does nothing.
        /// </summary>
        public class OnBack : Signal<OnBack>
        {
        }
    }
}
