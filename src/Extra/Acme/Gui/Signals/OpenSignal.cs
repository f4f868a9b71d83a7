using System;
using Acme.Gui;
using Extra.Acme.Gui.Interfaces;

namespace Extra.Acme.Gui.Signals
{
    /// <summary>
    /// Opens T through the window manager. T is resolved on each Fire, not when the signal is made,
    /// so screens that open each other can be built without a cycle.
    /// </summary>
    public class OpenSignal<T> where T : IUx
    {
        private readonly Func<T> _resolve;
        private readonly Action<IUx> _open;

        public OpenSignal(Func<T> resolve, Action<IUx> open)
        {
            _resolve = resolve;
            _open = open;
        }

        public void Fire()
        {
            _open(_resolve());
        }
    }

    /// <summary>
    /// Opens T with an argument; T.Open(arg) runs once T is shown (views find their parts), before it is listened.
    /// </summary>
    public class OpenSignal<T, TArg> where T : IUx, IOpen<TArg>
    {
        private readonly Func<T> _resolve;
        private readonly Action<IUx, Action> _open;

        public OpenSignal(Func<T> resolve, Action<IUx, Action> open)
        {
            _resolve = resolve;
            _open = open;
        }

        public void Fire(TArg arg)
        {
            var ux = _resolve();
            _open(ux, () => ux.Open(arg));
        }
    }
}
