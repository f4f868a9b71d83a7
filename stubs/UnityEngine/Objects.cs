// Stand-in for the Unity engine: Object (with Unity's "fake null"), GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => this is Component c && c._go != null ? c._go.name : _name;
            set { if (this is Component c && c._go != null) c._go.name = value; else _name = value; }
        }

        static bool IsNull(Object o) => (object)o == null || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Serializer.Instantiate(original, parent, worldPositionStays);

        // Like Unity, the object is destroyed at the end of the current frame.
        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        /// <summary>
        /// Only components are searched here, so GameObjects and ScriptableObjects are never found,
        /// unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            EngineHost.Live.FindAll(c => c is T && c._go.InScene && (includeInactive || c._go.activeInHierarchy)).ConvertAll(c => (T)(Object)c).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _asset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.Attach(this, new Transform());
        }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when setting a tag that is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
        internal bool InScene => !transform.root.gameObject._asset;

        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineHost.HierarchyChanged(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go._components) if (c is T t) list.Add(t);
            foreach (var child in go.transform._children) Collect(child.gameObject, list, includeInactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => EngineHost.NewComponent(this, type, false);
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public T GetComponent<T>() => _go == null ? default : _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go == null ? default : _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go == null ? new T[0] : _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Disabling sends no OnDisable here, unlike Unity.
                if (!value && this is MonoBehaviour m) m._onEnabled = false;
                if (value && _go != null) EngineHost.HierarchyChanged(_go);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started, _deferred;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
    }
}
