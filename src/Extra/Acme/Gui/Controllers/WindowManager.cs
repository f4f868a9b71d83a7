/*
 * Builds open signals for view controllers. Each signal pairs a container lookup of T with one of
 * the navigation stack's open methods, so Window clears the stack and PopUp pushes over its top.
 */
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Main;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Acme.Gui.Controllers
{
    /// <summary>
    /// Makes the signals that open screens: a window replaces the current screen, a popup lies over it.
    /// </summary>
    public class WindowManager
    {
        private readonly DiContainer _container;
        private readonly NavigationStackNoRoot _stack;

        [Inject]
        public WindowManager(DiContainer container, NavigationStackNoRoot stack)
        {
            _container = container;
            _stack = stack;
        }

        public OpenSignal<T> Window<T>() where T : IUx
        {
            return new OpenSignal<T>(Resolve<T>, _stack.OpenWindow);
        }

        public OpenSignal<T> PopUp<T>() where T : IUx
        {
            // No callback is passed, so OpenPopUp goes from Show straight to Listen.
            return new OpenSignal<T>(Resolve<T>, ux => _stack.OpenPopUp(ux, null));
        }

        public OpenSignal<T, TArg> PopUp<T, TArg>() where T : IUx, IOpen<TArg>
        {
            // The method group fits Action<IUx, Action>; the signal itself supplies the callback
            // that calls Open with the fired argument.
            return new OpenSignal<T, TArg>(Resolve<T>, _stack.OpenPopUp);
        }

        private T Resolve<T>()
        {
            // Runs on every Fire, so the resolved instance is whatever the container's binding
            // gives at that moment.
            return _container.Resolve<T>();
        }
    }
}
