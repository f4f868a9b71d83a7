// Stand-in for Zenject 5 (vendored under Plugins.Extensions.Zenject): DiContainer, its binder and InjectContext,
// a small reflection container with the binding, resolving and injecting rules the game relies on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Plugins.Extensions.Zenject.Source.Factories;
using Plugins.Extensions.Zenject.Source.Injection;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Plugins.Extensions.Zenject
{
    // One binding: its contracts, how to make the object, its scope and condition.
    internal class BindInfo
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete; // set while the object is built with `new`; singletons of one concrete type are shared
        public Func<InjectContext, object> Make;
        public Transform Parent;
        public Type WhenInto;
        public bool Single, NonLazy, Building, Made;
        public object Value;
    }
}

namespace Plugins.Extensions.Zenject.Source.Injection
{
    /// <summary>
    /// Only Container is offered here, whereas Zenject's InjectContext also describes the
    /// injection, such as the object type being injected into, the member name and whether the
    /// dependency is optional.
    /// </summary>
    public class InjectContext
    {
        internal InjectContext(Main.DiContainer container)
        {
            Container = container;
        }

        public Main.DiContainer Container { get; }
    }
}

namespace Plugins.Extensions.Zenject.Source.Main
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<object> _queued = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly List<object> _queue = new List<object>();
        internal Func<IEnumerable<MonoBehaviour>> Scene = Enumerable.Empty<MonoBehaviour>;

        public DiContainer()
        {
            var self = new BindInfo { Make = _ => this, Single = true };
            self.Contracts.Add(typeof(DiContainer));
            _bindings.Add(self);
        }

        public ConcreteBinder<T> Bind<T>()
        {
            return Start<T>(typeof(T));
        }

        public ConcreteBinder<T> BindInterfacesAndSelfTo<T>()
        {
            return Start<T>(typeof(T).GetInterfaces().Prepend(typeof(T)).ToArray());
        }

        public ConcreteBinder<T> BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        private ConcreteBinder<T> Start<T>(params Type[] contracts)
        {
            var info = new BindInfo { Concrete = typeof(T) };
            info.Make = _ => Construct(info.Concrete);
            info.Contracts.AddRange(contracts);
            _bindings.Add(info);
            return new ConcreteBinder<T>(this, info);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        // Makes a copy of the prefab (a GameObject or any of its components) under parent, injecting every
        // MonoBehaviour in the copy while it is still inactive, so before their Awake/OnEnable.
        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            var original = prefab as GameObject ?? ((Component)prefab).gameObject;
            var active = original.activeSelf;
            original.SetActive(false);
            var clone = Object.Instantiate(original, parentTransform, false);
            original.SetActive(active);
            foreach (var behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true)) Inject(behaviour);
            clone.SetActive(active);
            return clone;
        }

        internal object Resolve(Type type, Type into)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var info in Matches(type.GetGenericArguments()[0], into)) list.Add(Get(info));
                return list;
            }
            var found = Matches(type, into);
            if (found.Count == 1) return Get(found[0]);
            throw new InvalidOperationException((found.Count == 0 ? "Unable to resolve " : "Found multiple bindings for ") + type
                + (into == null ? "" : " while building " + into) + (found.Count == 0 ? "" : "; inject List<" + type.Name + "> instead"));
        }

        // A conditional binding that matches wins over plain ones.
        private List<BindInfo> Matches(Type type, Type into)
        {
            var all = _bindings.Where(b => b.Contracts.Contains(type)
                && (b.WhenInto == null || into != null && b.WhenInto.IsAssignableFrom(into))).ToList();
            return all.Any(b => b.WhenInto != null) ? all.Where(b => b.WhenInto != null).ToList() : all;
        }

        private object Get(BindInfo info)
        {
            if (info.Made) return info.Value;
            object value;
            if (!(info.Single && info.Concrete != null && _singles.TryGetValue(info.Concrete, out value)))
            {
                if (info.Building) throw new InvalidOperationException("Circular dependency while building " + info.Contracts[0]);
                info.Building = true;
                try { value = info.Make(new InjectContext(this)); }
                finally { info.Building = false; }
                if (info.Single && info.Concrete != null) _singles[info.Concrete] = value;
            }
            if (info.Single)
            {
                info.Made = true;
                info.Value = value;
            }
            if (info.Concrete != null) Inject(value);
            else if (value != null && _queued.Contains(value)) Inject(value);
            return value;
        }

        private object Construct(Type type)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type)) throw new InvalidOperationException("Cannot create MonoBehaviour " + type + " with new");
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute))) ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType, type)).ToArray();
            return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal object Instantiate(Type type)
        {
            var value = Construct(type);
            Inject(value);
            return value;
        }

        // [Inject] fields first, then [Inject] methods, base classes before derived ones, private members included.
        internal void Inject(object target)
        {
            if (ReferenceEquals(target, null) || !_injected.Add(target)) return;
            _queued.Remove(target);
            var type = target.GetType();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            // Properties marked [Inject] get nothing in this stub, unlike Zenject, which injects
            // them along with fields before it calls the [Inject] methods.
            foreach (var field in chain.SelectMany(t => t.GetFields(Members)).Where(f => f.IsDefined(typeof(InjectAttribute))))
                field.SetValue(target, Resolve(field.FieldType, type));
            foreach (var method in chain.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute))))
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Select(p => Resolve(p.ParameterType, type)).ToArray(), null);
        }

        // Queued objects are injected at FlushQueue, or earlier when something resolves them.
        internal void QueueForInject(object target)
        {
            if (!ReferenceEquals(target, null) && !_injected.Contains(target) && _queued.Add(target)) _queue.Add(target);
        }

        internal void FlushQueue()
        {
            foreach (var target in _queue.ToList()) if (_queued.Contains(target)) Inject(target);
            _queue.Clear();
        }

        internal void ResolveRoots()
        {
            foreach (var info in _bindings.Where(b => b.NonLazy).ToList()) Get(info);
        }

        internal List<T> ResolveAll<T>()
        {
            return (List<T>)Resolve(typeof(List<T>), null);
        }

        internal object FindInScene(Type type)
        {
            return Scene().FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidOperationException("No " + type + " in the scene hierarchy");
        }

        internal object NewComponent(Type type, Transform parent)
        {
            var go = new GameObject(type.Name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            var component = go.AddComponent(type);
            Inject(component);
            go.SetActive(true);
            return component;
        }
    }

    public class ConcreteBinder<TContract>
    {
        private readonly DiContainer _container;
        private readonly BindInfo _info;

        internal ConcreteBinder(DiContainer container, BindInfo info)
        {
            _container = container;
            _info = info;
        }

        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _info.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            _container.QueueForInject(instance);
            return From(_ => instance);
        }

        public ConcreteBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            return From(context => method(context));
        }

        public ConcreteBinder<TContract> FromFactory<TFactory>() where TFactory : IFactory<TContract>
        {
            return From(_ => ((TFactory)_container.Instantiate(typeof(TFactory))).Create());
        }

        public ConcreteBinder<TContract> FromComponentInHierarchy()
        {
            return From(_ => _container.FindInScene(typeof(TContract)));
        }

        public ConcreteBinder<TContract> FromNewComponentOnNewGameObject()
        {
            return From(_ => _container.NewComponent(typeof(TContract), _info.Parent));
        }

        public ConcreteBinder<TContract> UnderTransform(Transform parent)
        {
            _info.Parent = parent;
            return this;
        }

        public ConcreteBinder<TContract> AsSingle()
        {
            _info.Single = true;
            return this;
        }

        public ConcreteBinder<TContract> NonLazy()
        {
            _info.NonLazy = true;
            return this;
        }

        public ConcreteBinder<TContract> WhenInjectedInto<T>()
        {
            _info.WhenInto = typeof(T);
            return this;
        }

        private ConcreteBinder<TContract> From(Func<InjectContext, object> make)
        {
            _info.Concrete = null;
            _info.Make = make;
            return this;
        }
    }
}
