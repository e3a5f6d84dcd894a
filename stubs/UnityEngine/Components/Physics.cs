// Stand-in for UnityEngine renderers, Rigidbody, colliders and Physics.Raycast (rays tested against enabled, active BoxColliders' world bounds).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Rigidbody : Component
    {
        public const float FixedDeltaTime = 0.02f;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1f;

        private Vector3 VelocityChange(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * FixedDeltaTime;
                default: return force * FixedDeltaTime / mass;
            }
        }

        // The force points from the explosion (moved down by upwardsModifier) to the body and falls off linearly to 0 at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 pos = transform.position;
            float distance = Vector3.Distance(pos, explosionPosition);
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius) return;
                scale = 1f - distance / explosionRadius;
            }
            Vector3 dir = pos - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            velocity += VelocityChange(dir * (explosionForce * scale), mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The base collider here has a zero-size box at the transform's position. Unity's
        /// colliders report bounds that enclose their shape, and only BoxCollider gets real bounds
        /// here.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored: the box is the scaled size, axis-aligned in world space.
                // Unity's bounds enclose the rotated box.
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    /// <summary>
    /// Only point and collider are kept, while Unity's RaycastHit also gives distance, normal and
    /// rigidbody.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        /// <summary>
        /// Unity also defines Ignore = 1. A value of 1 cast to this enum matches neither case in
        /// Raycast, so triggers are skipped as Ignore would do.
        /// </summary>
        Collide = 2
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // Nearest hit among enabled BoxColliders of active objects; as in Unity, a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 dir = direction.normalized;
            bool hitTriggers = queryTriggerInteraction == QueryTriggerInteraction.Collide
                || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            bool found = false;
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (box.isTrigger && !hitTriggers) continue;
                if (!IntersectFromOutside(box.bounds, origin, dir, out float distance)) continue;
                if (distance > best) continue;
                best = distance;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * distance, collider = box };
            }
            return found;
        }

        private static bool IntersectFromOutside(Bounds b, Vector3 o, Vector3 dir, out float distance)
        {
            distance = 0f;
            Vector3 lo = b.min, hi = b.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin < 0f || tmin > tmax) return false;
            distance = tmin;
            return true;
        }
    }
}
