/*
 * Stands in for the Unity engine: colliders, their world boxes and ray casts. A box collider's
 * bounds are the axis-aligned box around its corners in the world; a ray hits the nearest active
 * collider, skipping those that hold its origin and those on layer 2 (Ignore Raycast).
 */
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        /// <summary>Boxes that only touch count as intersecting.</summary>
        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        internal bool Contains(Vector3 point)
        {
            return Intersects(new Bounds { min = point, max = point });
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds { min = transform.position, max = transform.position }; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        public override Bounds bounds
        {
            get
            {
                Vector3 first = transform.TransformPoint(center - size / 2);
                Bounds box = new Bounds { min = first, max = first };
                for (int corner = 1; corner < 8; corner++)
                {
                    Vector3 p = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((corner & 1) - 0.5f, (corner >> 1 & 1) - 0.5f, (corner >> 2) - 0.5f)));
                    box.min = new Vector3(Math.Min(box.min.x, p.x), Math.Min(box.min.y, p.y), Math.Min(box.min.z, p.z));
                    box.max = new Vector3(Math.Max(box.max.x, p.x), Math.Max(box.max.y, p.y), Math.Max(box.max.z, p.z));
                }
                return box;
            }
        }
    }

    public class CharacterController : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 d = direction / direction.magnitude;
            foreach (Collider collider in Engine.Active<Collider>())
            {
                Bounds box = collider.bounds;
                if (collider.gameObject.layer == 2 || box.Contains(origin)) continue;
                float near = 0, far = float.PositiveInfinity;
                if (Slab(origin.x, d.x, box.min.x, box.max.x, ref near, ref far) && Slab(origin.y, d.y, box.min.y, box.max.y, ref near, ref far)
                    && Slab(origin.z, d.z, box.min.z, box.max.z, ref near, ref far) && near < hit.distance)
                {
                    hit = new RaycastHit { point = origin + d * near, distance = near, transform = collider.transform };
                }
            }
            return hit.transform != null;
        }

        /// <summary>Narrows the ray's span [near, far] to where it lies between lo and hi on one axis.</summary>
        private static bool Slab(float origin, float direction, float lo, float hi, ref float near, ref float far)
        {
            if (direction == 0) return origin >= lo && origin <= hi;
            float a = (lo - origin) / direction, b = (hi - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }
}
