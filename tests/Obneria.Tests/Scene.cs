using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obneria.Tests
{
    /// <summary>
    /// Each test starts a new scene with its own save folder; serialized fields are reached the way
    /// a prefab assigns them.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        protected Scene()
        {
            var dir = Path.Combine(Path.GetTempPath(), "obneria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("OBNERIA_SAVE_DIR", dir);
            UnityEngine.Random.InitState(1);
            EngineHost.Reset();
        }

        public virtual void Dispose() => EngineHost.Reset();

        public static T Get<T>(object target, string field) => (T)Find(target.GetType(), field).GetValue(target);

        public static void Set(object target, string field, object value) => Find(target.GetType(), field).SetValue(target, value);

        static FieldInfo Find(Type type, string field)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        /// <summary>Counts the invocations of a serialized UnityEvent.</summary>
        public static Func<int> Count(object target, string field)
        {
            var n = 0;
            Get<UnityEngine.Events.UnityEvent>(target, field).AddListener(() => n++);
            return () => n;
        }
    }
}
