// Stand-in for the Unity engine: the player loop (messages, frames, fixed steps, coroutines, pointer, triggers), driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 60f;
        public static Vector2 ScreenSize = new Vector2(720, 1280);

        internal static readonly List<Component> Live = new List<Component>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<Routine> _routines = new List<Routine>();
        static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> _methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static Collider2D _pressed;
        static double _fixedTime;
        static double _now;
        static int _frame;

        public static void Frames(int n)
        {
            for (var i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            _frame++;
            _now += FrameTime;
            Time.deltaTime = FrameTime;
            var loaded = Live.FindAll(c => c is MonoBehaviour m && m._deferred);
            foreach (MonoBehaviour m in loaded) m._deferred = false;
            foreach (var c in loaded) if (!c._destroyed) HierarchyChanged(c._go);
            Starts();
            // The fixed step is hard-coded at 0.02 seconds; Unity's default Time.fixedDeltaTime is
            // also 0.02, but there it can be changed.
            while (_fixedTime + 0.02 <= _now + 1e-7)
            {
                _fixedTime += 0.02;
                Time.deltaTime = 0.02f;
                Each("FixedUpdate");
                Triggers();
            }
            Time.deltaTime = FrameTime;
            if (Input._held && _pressed) SendAll(_pressed._go, "OnMouseDrag");
            Starts();
            Each("Update");
            foreach (var r in _routines.ToArray()) if (r.Frame != _frame && r.Alive && r.WakeAt <= _now + 1e-7) Step(r);
            _routines.RemoveAll(r => r.Done || !r.Alive);
            Each("LateUpdate");
            var dead = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (var o in dead) DestroyNow(o);
            Input.EndFrame();
        }

        // A new scene: every object destroyed, time, input and registrations cleared.
        public static void Reset()
        {
            foreach (var c in Live) { c._destroyed = true; c._go._destroyed = true; }
            Live.Clear();
            _toDestroy.Clear();
            _routines.Clear();
            _touching.Clear();
            _pressed = null;
            _now = _fixedTime = 0;
            _frame = 0;
            Time.deltaTime = 0;
            Input.Clear();
            PlayerPrefs.Forget();
            Resources.Clear();
        }

        // Adds a component as Unity's serializer loads it from a scene or prefab; Awake waits for the next frame.
        public static T Load<T>(GameObject go) where T : Component => (T)NewComponent(go, typeof(T), true);

        public static T LoadAsset<T>() where T : ScriptableObject => (T)Serializer.LoadAsset(typeof(T), 0, null);

        // A prefab asset: outside the scene, it gets no messages; Instantiate puts copies into the scene.
        public static GameObject Prefab(string name) => new GameObject(name) { _asset = true };

        public static void PointerDown(Vector2 screen)
        {
            Input.mousePosition = screen;
            Input._held = Input._down = true;
            _pressed = HitTest(screen);
            if (_pressed) SendAll(_pressed._go, "OnMouseDown");
        }

        public static void PointerMove(Vector2 screen) => Input.mousePosition = screen;

        public static void PointerUp(Vector2 screen)
        {
            Input.mousePosition = screen;
            Input._held = false;
            Input._up = true;
            var p = _pressed;
            _pressed = null;
            if (p) SendAll(p._go, "OnMouseUp");
        }

        static Collider2D HitTest(Vector2 screen)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            Vector2 world = cam.ScreenToWorldPoint(screen);
            Collider2D hit = null;
            foreach (var c in Live)
                if (c is Collider2D col && Active(col) && col.OverlapPoint(world) && (hit == null || col.transform.position.z < hit.transform.position.z)) hit = col;
            return hit;
        }

        static bool Active(Behaviour b) => !b._destroyed && b.enabled && b._go.activeInHierarchy && b._go.InScene;

        static void Triggers()
        {
            var cols = Live.FindAll(c => c is Collider2D col && Active(col)).ConvertAll(c => (Collider2D)c);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < cols.Count; i++)
                for (var j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // A pair needs a Rigidbody2D on one of the colliders' own objects. Unity also
                    // counts a body on a parent object, and it sends trigger messages only when
                    // one of the colliders is a trigger.
                    if ((a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !Collider2D.Overlap(a, b)) continue;
                    now.Add((a, b));
                    var msg = _touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    SendAll(a._go, msg, b);
                    SendAll(b._go, msg, a);
                }
            foreach (var (a, b) in _touching)
                if (!now.Contains((a, b)))
                {
                    if (a) SendAll(a._go, "OnTriggerExit2D", b);
                    if (b) SendAll(b._go, "OnTriggerExit2D", a);
                }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        internal static Component NewComponent(GameObject go, Type type, bool load, int depth = 0, List<Type> path = null)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && go._components.Find(c => r.type.IsInstanceOfType(c)) == null) NewComponent(go, Serializer.Concrete(r.type), load, depth, path);
            var comp = type == typeof(Transform) ? go.transform : Attach(go, (Component)Serializer.Create(type));
            Serializer.Fill(comp, load, depth, path, go);
            if (load && comp is MonoBehaviour m) m._deferred = true;
            else HierarchyChanged(go);
            return comp;
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c._go = go;
            go._components.Add(c);
            Live.Add(c);
            return c;
        }

        // Runs Awake/OnEnable for what became active in the scene, in hierarchy order; clears enable state of what became inactive.
        internal static void HierarchyChanged(GameObject go)
        {
            if (go._destroyed) return;
            bool on = go.activeInHierarchy && go.InScene;
            foreach (var c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m._deferred || m._destroyed) continue;
                // An object that leaves the active hierarchy sends no OnDisable here, while Unity
                // calls OnDisable on its enabled scripts.
                if (!on) { m._onEnabled = false; continue; }
                if (!m._awoken) { m._awoken = true; Send(m, "Awake"); }
                if (m.enabled && !m._onEnabled && go.activeInHierarchy) { m._onEnabled = true; Send(m, "OnEnable"); }
            }
            foreach (var t in go.transform._children.ToArray()) HierarchyChanged(t.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        /// <summary>
        /// Components and objects are removed without any OnDisable or OnDestroy call, whereas
        /// Unity calls both.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c && !(c is Transform))
            {
                c._go._components.Remove(c);
                Live.Remove(c);
                c._destroyed = true;
                return;
            }
            // Destroying a Transform here destroys its whole GameObject, while Unity refuses with
            // an error and leaves the object in place.
            var go = obj as GameObject ?? (obj as Transform)?._go;
            if (go == null) { obj._destroyed = true; return; }
            go.transform._parent?._children.Remove(go.transform);
            go.transform._parent = null;
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            go._destroyed = true;
            foreach (var c in go._components) { c._destroyed = true; Live.Remove(c); }
            foreach (var t in go.transform._children) Kill(t._go);
        }

        static void Starts()
        {
            foreach (var c in Live.ToArray())
                if (c is MonoBehaviour m && m._awoken && !m._started && !m._deferred && Active(m))
                {
                    m._started = true;
                    Send(m, "Start");
                }
        }

        static void Each(string message)
        {
            foreach (var c in Live.ToArray())
                if (c is MonoBehaviour m && m._started && Active(m)) Send(m, message);
        }

        static void SendAll(GameObject go, string message, object arg = null)
        {
            // Only enabled behaviours on active objects receive these messages here, whereas Unity
            // also delivers trigger messages to disabled MonoBehaviours.
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour m && m._awoken && Active(m)) Send(m, message, arg);
        }

        // Unity's lookup: per name, the most derived declaration, private base methods included.
        internal static object Send(object target, string message, object arg = null)
        {
            var type = target.GetType();
            var key = (type, message, arg?.GetType());
            if (!_methods.TryGetValue(key, out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        var ps = mi.GetParameters();
                        if (mi.Name == message && !mi.IsAbstract && !mi.ContainsGenericParameters &&
                            (ps.Length == 0 || (arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)))) { method = mi; break; }
                    }
                _methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public double WakeAt;
            public int Frame;
            public bool Done;
            public bool Alive => Owner && Owner._go != null && Owner._go.activeInHierarchy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // The coroutine starts even when its owner's object is inactive, whereas Unity refuses
            // with an error and starts nothing.
            var r = new Routine { Owner = owner, Body = routine };
            _routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        // Runs to the next yield: WaitForSeconds sleeps that long, anything else waits a frame.
        static void Step(Routine r)
        {
            // In Unity, yielding a Coroutine or a nested IEnumerator waits until it finishes, and
            // WaitForEndOfFrame waits for the end of the frame. Here each of them waits only one
            // frame.
            r.Frame = _frame;
            if (!r.Body.MoveNext()) r.Done = true;
            else if (r.Body.Current is WaitForSeconds w) r.WakeAt = _now + w._seconds;
        }
    }

    public static class Screen
    {
        public static int width => (int)EngineHost.ScreenSize.x;
        public static int height => (int)EngineHost.ScreenSize.y;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>();
        internal static bool _held, _down, _up;

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; set; }
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static void SetKey(KeyCode key, bool down) { if (!down) _keys.Remove(key); else if (_keys.Add(key)) _keysDown.Add(key); }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always give false here, while Unity reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        internal static void EndFrame() { _down = _up = false; _keysDown.Clear(); }

        internal static void Clear()
        {
            _keys.Clear();
            _keysDown.Clear();
            _held = _down = _up = false;
            mousePosition = acceleration = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static event Action<string> Logged;
        public static void Log(object message) => Logged?.Invoke(message?.ToString() ?? "Null");
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public class AsyncOperation
    {
    }
}
