// Stand-in for Zenject 5 signals (vendored under Plugins.Extensions.Zenject.OptionalExtras.Signals): Signal<..., TDerived>
// with Listen/Unlisten/Fire, SignalManager and DeclareSignal. Handlers bound through the container (BindSignal) are not used.
using System;
using System.Collections.Generic;
using Plugins.Extensions.Zenject.Source.Main;

namespace Plugins.Extensions.Zenject.OptionalExtras.Signals
{
    public class SignalManager
    {
    }

    public abstract class SignalBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> _listeners = new List<TAction>();

        public int NumListeners => _listeners.Count;

        // Counts handlers bound through the container; the game binds none.
        public int NumHandlers => 0;

        public void Listen(TAction listener)
        {
            if (_listeners.Contains(listener))
                throw new InvalidOperationException("Tried to add method '" + listener.Method.Name + "' to signal '" + GetType().Name + "' but it has already been added");
            _listeners.Add(listener);
        }

        public void Unlisten(TAction listener)
        {
            if (!_listeners.Remove(listener))
                throw new InvalidOperationException("Tried to remove method '" + listener.Method.Name + "' from signal '" + GetType().Name + "' but it was not attached");
        }

        // Listeners are called over a copy, so they may Listen/Unlisten while the signal fires.
        protected TAction[] Listeners => _listeners.ToArray();
    }

    public abstract class Signal<TDerived> : SignalBase<Action> where TDerived : Signal<TDerived>
    {
        public void Fire()
        {
            foreach (var listener in Listeners) listener();
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase<Action<TParam1>> where TDerived : Signal<TParam1, TDerived>
    {
        public void Fire(TParam1 p1)
        {
            foreach (var listener in Listeners) listener(p1);
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase<Action<TParam1, TParam2>>
        where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in Listeners) listener(p1, p2);
        }
    }

    public static class SignalExtensions
    {
        // Each declared signal is one shared instance, obtained by injection.
        public static void DeclareSignal<TSignal>(this DiContainer container) where TSignal : class
        {
            container.Bind<TSignal>().AsSingle();
        }
    }
}
