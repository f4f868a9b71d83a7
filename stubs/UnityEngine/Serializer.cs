// Stand-in for the Unity engine: the serializer's rules (loading with placeholders, Instantiate's deep copy), JsonUtility, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped in this stub, whereas Unity's HeaderAttribute keeps it in a
    /// public header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The min and max are dropped in this stub, whereas Unity's RangeAttribute keeps them in
    /// public min and max fields.
    /// </summary>
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The item name is dropped in this stub, whereas Unity's ContextMenu keeps it in its menuItem
    /// field.
    /// </summary>
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute { internal readonly Type type; public RequireComponent(Type requiredComponent) => type = requiredComponent; }

    internal static class Serializer
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> _fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>();
        static readonly HashSet<string> _runtime = new HashSet<string> { "_go", "_destroyed", "_awoken", "_onEnabled", "_started", "_deferred", "_parent", "_children", "_components", "_asset" };
        const int MaxDepth = 10, MaxPlaceholderDepth = 4;

        static bool Stub(Type t) => t.Assembly == typeof(Object).Assembly;
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

#pragma warning disable SYSLIB0050
        // A [Serializable] class or struct of the game (or a Unity value type) that Unity writes field by field.
        internal static bool Composite(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition &&
            (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly &&
            !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Composite(t);
        static bool Supported(Type t) => Plain(t) || (t.IsArray && t.GetArrayRank() == 1 && Plain(t.GetElementType())) || (IsList(t) && Plain(Element(t)));

#pragma warning restore SYSLIB0050
        static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType);

        // Unity's serialized fields, base class first; with copy, every non-runtime field of the engine's own types too.
        internal static FieldInfo[] Fields(Type type, bool copy)
        {
            if (_fields.TryGetValue((type, copy), out var result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => copy && Stub(t) ? !_runtime.Contains(f.Name) && !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f) && !(copy && Stub(t))));
            return _fields[(type, copy)] = list.ToArray();
        }

        internal static object Create(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            if (_concrete.TryGetValue(t, out var c)) return c;
            c = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && t.IsAssignableFrom(x))
                .OrderBy(x => Fields(x, false).Length).ThenBy(x => x.FullName, StringComparer.Ordinal).FirstOrDefault(); // the plainest subclass
            return _concrete[t] = c;
        }

        // What the serializer gives fields that scene data does not set: instances for [Serializable] classes, empty arrays and
        // lists, "" for strings and, when loading, blank placeholders for references to objects.
        internal static void Fill(object o, bool placeholders, int depth, List<Type> path, GameObject owner = null)
        {
            foreach (var f in Fields(o.GetType(), false))
            {
                if (Stub(f.DeclaringType)) continue;
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null || (v is Object obj && !obj))
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (Composite(t)) v = Create(t);
                    else if (placeholders && typeof(Object).IsAssignableFrom(t)) v = Placeholder(t, f.Name, depth + 1, path, owner);
                    f.SetValue(o, v);
                }
                if (v != null && !t.IsValueType && Composite(t) && depth < MaxDepth) Fill(v, placeholders, depth + 1, path, owner);
            }
            if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        // A part of an object being loaded (owner) is a blank child of it; anything else is a blank asset.
        internal static Object Placeholder(Type t, string name, int depth, List<Type> path, GameObject owner = null)
        {
            t = Concrete(t);
            path = path ?? new List<Type>();
            if (t == null || depth > MaxPlaceholderDepth || path.Contains(t)) return null;
            path.Add(t);
            try
            {
                if (typeof(ScriptableObject).IsAssignableFrom(t)) return LoadAsset(t, depth, path);
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    var go = EngineHost.Prefab(name);
                    if (owner != null)
                    {
                        go._asset = owner._asset;
                        go.transform.SetParent(owner.transform, false);
                    }
                    if (t == typeof(GameObject)) return go;
                    return t == typeof(Transform) ? go.transform : EngineHost.NewComponent(go, t, true, depth, path);
                }
                var o = (Object)Create(t);
                o.name = name;
                return o;
            }
            finally { path.Remove(t); }
        }

        internal static ScriptableObject LoadAsset(Type t, int depth, List<Type> path)
        {
            var so = (ScriptableObject)Create(t);
            so.name = t.Name;
            Fill(so, true, depth, path);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? ((Component)original)._go;
            var root = CloneTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c)
                {
                    (c as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    Copy(c, pair.Value, map, 0);
                    (pair.Value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                var (pos, rot, scale) = (t.localPosition, t._localRotation, t.localScale);
                t._parent = parent;
                parent._children.Add(t);
                if (worldPositionStays)
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
                    var s = src.transform.lossyScale;
                    var ps = parent.lossyScale;
                    t.localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
                }
            }
            EngineHost.HierarchyChanged(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { _activeSelf = src._activeSelf, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src._components)
                if (!(c is Transform) && !c._destroyed) map[c] = EngineHost.Attach(go, (Component)Create(c.GetType()));
            foreach (var child in src.transform._children)
            {
                if (child._destroyed) continue;
                var t = CloneTree(child._go, map).transform;
                t._parent = go.transform;
                go.transform._children.Add(t);
            }
            return go;
        }

        static void Copy(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType(), true))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth, !Stub(f.DeclaringType)));
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth, bool unityRules)
        {
            if (v is Object o) return !o ? null : map.TryGetValue(o, out var m) ? m : o;
            if (v == null)
            {
                if (!unityRules) return null;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (IsList(t)) return Activator.CreateInstance(t);
                if (!Composite(t) || depth >= MaxDepth) return null;
                v = Create(t);
                Fill(v, false, depth, null);
                return v;
            }
            if (v is Array a)
            {
                var e = t.GetElementType() ?? a.GetType().GetElementType();
                var copy = Array.CreateInstance(e, a.Length);
                for (var i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), e, map, depth + 1, unityRules), i);
                return copy;
            }
            var vt = v.GetType();
            if (IsList(vt))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var x in (IList)v) list.Add(CopyValue(x, Element(vt), map, depth + 1, unityRules));
                return list;
            }
            if (vt.IsValueType || v is string || !Composite(vt) || depth >= MaxDepth) return v;
            (v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var n = Create(vt);
            Copy(v, n, map, depth + 1);
            (n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return n;
        }
    }

    public static class JsonUtility
    {
        sealed class Num { public string S; }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType(), prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            int i = 0;
            var node = Parse(json, ref i) as Dictionary<string, object> ?? throw new ArgumentException("JSON must represent an object type.");
            return (T)Read(node, typeof(T), 0);
        }

        // The host fills an asset from its data file.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            int i = 0;
            var node = Parse(json, ref i) as Dictionary<string, object> ?? throw new ArgumentException("JSON must represent an object type.");
            foreach (var f in Serializer.Fields(objectToOverwrite.GetType(), false))
                if (node.TryGetValue(f.Name, out var x)) f.SetValue(objectToOverwrite, Read(x, f.FieldType, 1));
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static void Write(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            string nl = pretty ? "\n" + new string(' ', 4 * depth) : "", inner = pretty ? "\n" + new string(' ', 4 * depth + 4) : "";
            if (v == null && Serializer.Composite(t)) v = depth < 10 ? Serializer.Create(t) : null;
            // The number written is the object's runtime hash code, or 0 for a destroyed object,
            // not Unity's instance ID as real JsonUtility writes it, so the numbers will not match
            // instance IDs.
            if (v is Object o) { sb.Append("{\"instanceID\":").Append(o ? RuntimeHelpers.GetHashCode(o) : 0).Append('}'); return; }
            if (t == typeof(string) || v is string) { Quote(sb, (string)v ?? ""); return; }
            if (v == null && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))) { sb.Append("[]"); return; }
            switch (v)
            {
                case null: sb.Append("{}"); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Enum e: sb.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture)); return;
                case IList list:
                    if (list.Count == 0) { sb.Append("[]"); return; }
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    sb.Append('[');
                    for (var k = 0; k < list.Count; k++)
                    {
                        sb.Append(k > 0 ? "," : "").Append(inner);
                        Write(sb, list[k], et, pretty, depth + 1);
                    }
                    sb.Append(nl).Append(']');
                    return;
            }
            if (v is IConvertible c) { sb.Append(c.ToString(CultureInfo.InvariantCulture)); return; }
            (v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var fields = Serializer.Fields(v.GetType(), false);
            if (fields.Length == 0) { sb.Append("{}"); return; }
            sb.Append('{');
            for (var k = 0; k < fields.Length; k++)
            {
                sb.Append(k > 0 ? "," : "").Append(inner);
                Quote(sb, fields[k].Name);
                sb.Append(pretty ? ": " : ":");
                Write(sb, fields[k].GetValue(v), fields[k].FieldType, pretty, depth + 1);
            }
            sb.Append(nl).Append('}');
        }

        static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var ch in s)
                switch (ch)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
                        else sb.Append(ch);
                        break;
                }
            sb.Append('"');
        }

        static object Read(object node, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t == typeof(string)) return node as string ?? (node as Num)?.S ?? "";
            if (node is Num n)
            {
                if (t.IsEnum) return Enum.ToObject(t, long.Parse(n.S, CultureInfo.InvariantCulture));
                if (t == typeof(float)) return float.Parse(n.S, CultureInfo.InvariantCulture);
                if (t == typeof(double)) return double.Parse(n.S, CultureInfo.InvariantCulture);
                return Convert.ChangeType(decimal.Parse(n.S, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            if (node is bool b) return t == typeof(bool) ? b : Convert.ChangeType(b ? 1 : 0, t);
            if (node is List<object> items && (t.IsArray || t.IsGenericType))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var arr = Array.CreateInstance(et, items.Count);
                for (var k = 0; k < items.Count; k++) arr.SetValue(Read(items[k], et, depth + 1), k);
                if (t.IsArray) return arr;
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in arr) list.Add(x);
                return list;
            }
            if (node is Dictionary<string, object> dict && (depth == 0 || Serializer.Composite(t)))
            {
                var o = Serializer.Create(t);
                foreach (var f in Serializer.Fields(t, false))
                    if (dict.TryGetValue(f.Name, out var x)) f.SetValue(o, Read(x, f.FieldType, depth + 1));
                (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return o;
            }
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        static object Parse(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end.");
            var ch = s[i];
            if (ch == '{')
            {
                var d = new Dictionary<string, object>();
                i++;
                Skip(s, ref i);
                if (s[i] == '}') { i++; return d; }
                while (true)
                {
                    Skip(s, ref i);
                    var key = (string)Parse(s, ref i);
                    Skip(s, ref i);
                    Expect(s, ref i, ':');
                    d[key] = Parse(s, ref i);
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return d;
                }
            }
            if (ch == '[')
            {
                var l = new List<object>();
                i++;
                Skip(s, ref i);
                if (s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(Parse(s, ref i));
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return l;
                }
            }
            if (ch == '"')
            {
                var sb = new StringBuilder();
                for (i++; s[i] != '"'; i++)
                {
                    if (s[i] != '\\') { sb.Append(s[i]); continue; }
                    var e = s[++i];
                    if (e == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
                    else sb.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                }
                i++;
                return sb.ToString();
            }
            if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
            if (s.Length - i >= 5 && string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
            if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            if (i == start) throw new ArgumentException("JSON parse error: invalid value.");
            return new Num { S = s.Substring(start, i - start) };
        }

        static void Skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new ArgumentException($"JSON parse error: '{c}' expected.");
            i++;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// The old name is dropped in this stub, whereas Unity's attribute keeps it in oldName and its
    /// serializer uses it to load data saved under that name; nothing here reads it.
    /// </summary>
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
