/*
 * Zenject calls Enter during injection, so injecting an instance fires the WindowManager's window
 * for T.
 */
using Extra.Acme.Gui.Controllers;
using Extra.Acme.Gui.Interfaces;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Obneria.Installers
{
    public class CodePoint<T> where T : IUx
    {
        [Inject]
        void Enter(WindowManager windowManager)
        {
            windowManager.Window<T>().Fire();
        }
    }
}
