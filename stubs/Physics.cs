// Stand-in for the Unity engine's physics (UnityEngine): box and capsule colliders as boxes in the
// world with no rotation, ray and overlap queries, and the trigger messages that Host sends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rotation is ignored here: the box is scaled and moved but never turned, so its world bounds
    /// fit a turned collider only loosely or not at all, while in Unity the bounds of a turned
    /// collider grow to enclose it.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 absScale = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
                Bounds local = LocalBox;
                return new Bounds(transform.position + Vector3.Scale(scale, local.center), Vector3.Scale(absScale, local.size));
            }
        }

        internal bool InWorld
        {
            get { return enabled && gameObject.inScene && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>
        /// The capsule here always stands along y, with no direction field, while Unity's capsule
        /// can also lie along x or z.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); } }
    }

    public static class Physics
    {
        /// <summary>The enabled, non-trigger colliders of active objects in the scene.</summary>
        internal static List<Collider> Solid()
        {
            // Triggers are left out of every query here, while Unity's queries hit triggers by
            // default. The sphere and box tests also use only each collider's axis-aligned bounds,
            // not its real shape.
            return Host.Live<Collider>().FindAll(c => c.enabled && !c.isTrigger);
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        /// <summary>A ray does not hit a collider that it starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = float.MaxValue;
            foreach (Collider c in Solid())
            {
                Bounds b = c.bounds;
                float enter = 0f, exit = float.MaxValue;
                bool inside = true, miss = false;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Get(origin, axis), dir = Get(d, axis), min = Get(b.min, axis), max = Get(b.max, axis);
                    if (o < min || o > max)
                        inside = false;
                    if (Math.Abs(dir) < 1e-8f)
                    {
                        if (o < min || o > max)
                            miss = true;
                        continue;
                    }
                    float t1 = (min - o) / dir, t2 = (max - o) / dir;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (inside || miss || enter > exit || enter > maxDistance || enter >= nearest)
                    continue;
                nearest = enter;
                hitInfo = new RaycastHit { point = origin + d * enter, distance = enter, collider = c };
            }
            return hitInfo.collider != null;
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Solid().FindAll(c =>
            {
                Bounds b = c.bounds;
                Vector3 min = b.min, max = b.max;
                Vector3 closest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            Bounds box = new Bounds(center, halfExtents * 2);
            return Solid().FindAll(c => Overlap(c.bounds, box)).ToArray();
        }
    }
}
