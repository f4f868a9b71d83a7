using System;
using System.Collections.Generic;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Acme.Gui.Controllers
{
    /// <summary>
    /// Open screens, bottom first. There is no root: the window at the bottom stays on Back. The stack
    /// is changed before any screen is called, because a Listen may open another screen at once.
    /// </summary>
    public class NavigationStackNoRoot : IInitializable, IDisposable
    {
        private readonly NavigationSignal.OnBack _onBack;
        private readonly List<Entry> _stack = new List<Entry>();

        [Inject]
        public NavigationStackNoRoot(NavigationSignal.OnBack onBack)
        {
            _onBack = onBack;
        }

        public void Initialize()
        {
            _onBack.Listen(Back);
        }

        public void Dispose()
        {
            _onBack.Unlisten(Back);
        }

        /// <summary>
        /// Closes everything open, top first, then shows and listens the window.
        /// </summary>
        public void OpenWindow(IUx ux)
        {
            var closing = _stack.ToArray();
            _stack.Clear();
            var entry = Push(ux, false);
            for (var i = closing.Length - 1; i >= 0; i--)
            {
                Unlisten(closing[i]);
                // A window opened over itself stays visible.
                if (closing[i].Ux != ux)
                    closing[i].Ux.Hide();
            }

            ux.Show();
            Listen(entry);
        }

        /// <summary>
        /// The screen below stops listening but stays visible. A popup opened again over itself is
        /// listened again, not pushed twice. The argument is handed over once the view is shown
        /// (views look up their parts in Open), before Listen.
        /// </summary>
        public void OpenPopUp(IUx ux, Action beforeListen)
        {
            var top = Top;
            if (top != null && top.Ux == ux)
                _stack.Remove(top);
            var entry = Push(ux, true);
            if (top != null)
                Unlisten(top);
            ux.Show();
            if (beforeListen != null)
                beforeListen();
            Listen(entry);
        }

        /// <summary>
        /// Closes the popup on top and listens the screen under it; on a window it does nothing.
        /// </summary>
        public void Back()
        {
            var top = Top;
            if (top == null || !top.IsPopUp)
                return;
            _stack.Remove(top);
            Unlisten(top);
            top.Ux.Hide();
            var under = Top;
            if (under != null && !under.Listened)
                Listen(under);
        }

        private Entry Top
        {
            get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; }
        }

        private Entry Push(IUx ux, bool isPopUp)
        {
            var entry = new Entry { Ux = ux, IsPopUp = isPopUp };
            _stack.Add(entry);
            return entry;
        }

        private static void Listen(Entry entry)
        {
            entry.Listened = true;
            entry.Ux.Listen();
        }

        private static void Unlisten(Entry entry)
        {
            if (!entry.Listened)
                return;
            entry.Listened = false;
            entry.Ux.Unlisten();
        }

        private class Entry
        {
            public IUx Ux;
            public bool IsPopUp;
            public bool Listened;
        }
    }
}
