// Stand-in for the Unity engine: an orthographic Camera and 2D box colliders (hit tests and overlaps, no physics).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        // First enabled camera in the scene tagged "MainCamera", as in Unity.
        public static Camera main => (Camera)EngineHost.Live.Find(c => c is Camera cam && cam.enabled && cam._go.activeInHierarchy && cam._go.InScene && cam._go.tag == "MainCamera");
        public static Camera current => null;

        /// <summary>
        /// Camera rotation is ignored and the projection is always orthographic, whereas Unity
        /// applies the camera's full transform and its projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var s = EngineHost.ScreenSize;
            var c = transform.position;
            return new Vector3(c.x + (p.x / s.x * 2 - 1) * orthographicSize * s.x / s.y, c.y + (p.y / s.y * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var s = EngineHost.ScreenSize;
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * s.x / s.y) + 1) / 2 * s.x, ((p.y - c.y) / orthographicSize + 1) / 2 * s.y, p.z - c.z);
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// The body is empty, so nothing is simulated: bodies never move, fall or collide, unlike
    /// Unity.
    /// </summary>
    public class Rigidbody2D : Component
    {
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract Vector2[] Corners();

        // A disabled collider, or one on an inactive object, is not in the physics world.
        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            var c = Corners();
            var turn = Cross(c[1] - c[0], c[2] - c[0]);
            for (var i = 0; i < c.Length; i++)
                if (Cross(c[(i + 1) % c.Length] - c[i], point - c[i]) * turn < 0) return false;
            return turn != 0;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // Separating-axis test of the two shapes' world outlines (touching edges do not overlap).
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2[] pa = a.Corners(), pb = b.Corners();
            foreach (var poly in new[] { pa, pb })
                for (var i = 0; i < poly.Length; i++)
                {
                    var e = poly[(i + 1) % poly.Length] - poly[i];
                    var axis = new Vector2(-e.y, e.x);
                    float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                    foreach (var p in pa) { var d = p.x * axis.x + p.y * axis.y; minA = Math.Min(minA, d); maxA = Math.Max(maxA, d); }
                    foreach (var p in pb) { var d = p.x * axis.x + p.y * axis.y; minB = Math.Min(minB, d); maxB = Math.Max(maxB, d); }
                    if (maxA <= minB || maxB <= minA) return false;
                }
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2[] Corners()
        {
            float x = size.x / 2, y = size.y / 2;
            var t = transform;
            return new Vector2[] { t.TransformPoint(new Vector3(-x, -y)), t.TransformPoint(new Vector3(x, -y)), t.TransformPoint(new Vector3(x, y)), t.TransformPoint(new Vector3(-x, y)) };
        }
    }
}
