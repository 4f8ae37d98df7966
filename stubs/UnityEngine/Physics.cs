// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// Circle colliders (2D triggers, overlap queries) and sphere colliders (raycasts). No rigid bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { return radius * Math.Abs(transform.lossyScale.x); } }
    }

    public static class Physics2D
    {
        // Active colliders whose circle overlaps the given circle (z ignored).
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var hits = new List<Collider2D>();
            foreach (CircleCollider2D c in Engine.FindAll<CircleCollider2D>())
            {
                Vector3 p = c.transform.position;
                float dx = p.x - point.x, dy = p.y - point.y, r = radius + c.WorldRadius;
                if (dx * dx + dy * dy <= r * r) hits.Add(c);
            }
            return hits.ToArray();
        }
    }

    public sealed class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public struct Ray
    {
        internal Vector3 origin, direction;
        internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        // The nearest active SphereCollider along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = ray.direction * (1 / (float)Math.Sqrt(ray.direction.sqrMagnitude));
            float best = float.MaxValue;
            foreach (SphereCollider s in Engine.FindAll<SphereCollider>())
            {
                Vector3 sc = s.transform.lossyScale;
                float r = s.radius * Math.Max(Math.Abs(sc.x), Math.Max(Math.Abs(sc.y), Math.Abs(sc.z)));
                Vector3 oc = ray.origin - s.transform.position;
                float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0) continue;
                float sq = (float)Math.Sqrt(disc), t = -b - sq;
                // A ray starting inside a sphere hits its far side here; Unity ignores colliders
                // the ray starts inside.
                if (t < 0) t = -b + sq;
                if (t < 0 || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = ray.origin + d * t, transform = s.transform };
            }
            return best < float.MaxValue;
        }
    }
}
