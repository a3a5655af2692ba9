// Stand-in for the engine's colliders, rays and raycasts (box shapes only, no physics engine), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => m_direction; set => m_direction = value.normalized; }

        public Vector3 GetPoint(float distance) { return origin + m_direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        // The hit's place across a MeshCollider's box (local x, y, 0..1); zero for other colliders.
        public Vector2 textureCoord { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The local-space box a ray is tested against.
        internal virtual Vector3 BoxCenter => Vector3.zero;
        internal virtual Vector3 BoxSize => Vector3.one;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 BoxCenter => center;
        internal override Vector3 BoxSize => size;
    }

    // Taken as a box in local space; its hits carry textureCoord = place across the box's local x, y.
    public class MeshCollider : Collider
    {
        /// <summary>Stand-in: the centre of the local box that stands for the mesh (default zero).</summary>
        public Vector3 center { get; set; }
        /// <summary>Stand-in: the size of the local box that stands for the mesh (default one).</summary>
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 BoxCenter => center;
        internal override Vector3 BoxSize => size;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        // Sorted nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            if (direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Engine.LiveObjects(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Intersect(c, origin, direction, out RaycastHit hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Slab test in the collider's local space; the ray parameter stays the world distance since the transform is affine.
        // A ray that starts inside the box does not hit it.
        static bool Intersect(Collider c, Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = default;
            Transform t = c.transform;
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + direction) - o;
            Vector3 min = c.BoxCenter - c.BoxSize * 0.5f, max = c.BoxCenter + c.BoxSize * 0.5f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-12f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                float s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > enter) { enter = t1; axis = i; sign = s; }
                if (t2 < exit) exit = t2;
            }
            if (axis < 0 || enter > exit || enter < 0f) return false;
            Vector3 local = o + d * enter;
            var localNormal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            hit.distance = enter;
            hit.point = origin + direction * enter;
            hit.normal = t.TransformDirection(localNormal);
            hit.collider = c;
            if (c is MeshCollider)
                hit.textureCoord = new Vector2(Fraction(local.x, min.x, max.x), Fraction(local.y, min.y, max.y));
            return true;
        }

        static float Fraction(float v, float min, float max) { return max > min ? Mathf.Clamp((v - min) / (max - min), 0f, 1f) : 0f; }
    }
}
