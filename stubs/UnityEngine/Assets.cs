// Stand-in for the Unity engine: renderers, sprites, audio, animation, curves, resources, events, PlayerPrefs, Android calls.
// Nothing is drawn or played; values are kept so the game can read them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Material : Object
    {
        internal readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
        public Material[] materials => new[] { material };
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In Unity, isPlaying turns false once the clip has finished, but here it stays true after
        /// Play until Stop is called.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    [Serializable]
    public class AnimationCurve
    {
        internal List<float[]> _keys = new List<float[]>(); // time, value, in tangent, out tangent

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var slope = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            var c = new AnimationCurve();
            c._keys.Add(new[] { timeStart, valueStart, 0, slope });
            c._keys.Add(new[] { timeEnd, valueEnd, slope, 0 });
            return c;
        }

        // Hermite between keys, clamped outside them; an empty curve gives 0.
        public float Evaluate(float time)
        {
            if (_keys.Count == 0) return 0;
            if (time <= _keys[0][0]) return _keys[0][1];
            for (var i = 1; i < _keys.Count; i++)
            {
                float[] a = _keys[i - 1], b = _keys[i];
                if (time > b[0]) continue;
                float dt = b[0] - a[0], s = (time - a[0]) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a[1] + (s3 - 2 * s2 + s) * dt * a[3] + (-2 * s3 + 3 * s2) * b[1] + (s3 - s2) * dt * b[2];
            }
            return _keys[_keys.Count - 1][1];
        }
    }

    // Missing art: each path gives one blank asset of the asked type.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            // Unity returns null when no asset is at the path; here a placeholder is made instead
            // and cached per path and type.
            if (!_loaded.TryGetValue((path, typeof(T)), out var o) || !o)
                _loaded[(path, typeof(T))] = o = Serializer.Placeholder(typeof(T), path.Substring(path.LastIndexOf('/') + 1), 0, null);
            return (T)o;
        }

        /// <summary>
        /// Unity frees assets that nothing references, but this frees nothing and leaves the Load
        /// cache as it is.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        internal static void Clear() => _loaded.Clear();
    }

    public static class Application
    {
        /// <summary>
        /// Unity opens the address in the system browser, but here it is only written to the log.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"Application.OpenURL({url})");
    }

    // The phone's Java side: the call is logged and nothing else happens.
    public class AndroidJavaClass : IDisposable
    {
        readonly string _className;
        public AndroidJavaClass(string className) => _className = className;
        public void CallStatic(string methodName, params object[] args) =>
            Debug.Log($"AndroidJavaClass {_className}.{methodName}({string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null"))})");
        public void Dispose() { }
    }

    // Kept in OBNERIA_SAVE_DIR (default: a folder under local app data), written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _data;
        static string _file;

        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("OBNERIA_SAVE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    dir = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "Obneria");
                }
                return Path.Combine(dir, "PlayerPrefs.txt");
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                var file = FilePath;
                if (_data != null && file == _file) return _data;
                _file = file;
                _data = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Uri.UnescapeDataString(p[2]);
                        var inv = System.Globalization.CultureInfo.InvariantCulture;
                        _data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
                    }
                return _data;
            }
        }

        internal static void Forget() => _data = null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";

        public static void DeleteKey(string key) => Data.Remove(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            var file = FilePath;
            var data = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, data.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        internal List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke()
        {
            foreach (var call in _calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.UI
{
    // The game imports this namespace without using a type from it; an assembly shows a namespace only through a type.
    internal static class Namespace { }
}
