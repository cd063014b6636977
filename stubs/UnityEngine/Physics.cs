// A plain stand-in for the Unity engine, written from the scripts' calls: box colliders made a
// world box by their object's transform, overlap and ray queries, trigger messages, rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        internal bool Live => enabled && gameObject.InScene && gameObject.activeInHierarchy;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The axis-aligned world box around the turned, scaled box.</summary>
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Quaternion r = t.rotation;
                Vector3 half = Vector3.Scale(size, t.lossyScale) * 0.5f;
                Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
                var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds { center = t.TransformPoint(center), extents = ext };
            }
        }
    }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public float maxAngularVelocity = 7f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>Pushes the body away from the blast, weaker towards the edge of its radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float d = away.magnitude;
            if (explosionRadius > 0 && d > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - d / explosionRadius : 1f;
            Vector3 dir = d > 0 ? away / d : Vector3.up;
            velocity += dir * (explosionForce * falloff / mass * Engine.step);
        }

        /// <summary>
        /// Force and Impulse divide by mass here, where Unity divides torque by the body's inertia
        /// tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 world = transform.rotation * torque;
            float scale = mode == ForceMode.Acceleration ? Engine.step : mode == ForceMode.Force ? Engine.step / mass
                : mode == ForceMode.Impulse ? 1f / mass : 1f;
            angularVelocity += world * scale;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Live(int mask)
        {
            foreach (Collider c in Engine.colliders.ToArray())
                if (c.Live && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        /// <summary>
        /// This stub tests colliders by their axis-aligned world bounds, so a turned box can report
        /// overlaps its real shape does not reach. Unity tests the shape itself, and its OverlapBox
        /// also takes a rotation.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            var box = new Bounds { center = center, extents = halfExtents };
            var found = new List<Collider>();
            foreach (Collider c in Live(AllLayers)) if (c.bounds.Intersects(box)) found.Add(c);
            return found.ToArray();
        }

        /// <summary>
        /// Uses the same bounds box rather than the collider's shape, unlike Unity.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Live(AllLayers))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>
        /// The nearest collider hit within maxDistance. Triggers are hit; a collider that the ray
        /// starts inside or on is not.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // The ray is tested against axis-aligned bounds, so it can hit a turned box earlier
            // than Unity would.
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = float.MaxValue;
            foreach (Collider c in Live(layerMask))
            {
                Bounds b = c.bounds;
                if (Enter(origin, dir, b, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Where a ray from outside the box enters it; false from inside or on it.</summary>
        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float tEnter)
        {
            tEnter = 0;
            Vector3 min = b.min, max = b.max;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            if (oo[0] >= lo[0] && oo[0] <= hi[0] && oo[1] >= lo[1] && oo[1] <= hi[1] && oo[2] >= lo[2] && oo[2] <= hi[2]) return false;
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0) return false;
            tEnter = near;
            return true;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both sides of each pair that starts to overlap, where one is a
        /// trigger and one has a Rigidbody.
        /// </summary>
        internal static void SendTriggers(ref HashSet<(Collider, Collider)> touching)
        {
            var now = new HashSet<(Collider, Collider)>();
            var all = new List<Collider>(Live(AllLayers));
            var bodies = all.ConvertAll(c => c.attachedRigidbody);
            var boxes = all.ConvertAll(c => c.bounds);
            for (int i = 0; i < all.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (i == j || (!a.isTrigger && !b.isTrigger) || bodies[i] == bodies[j] || !boxes[i].Intersects(boxes[j])) continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    if (now.Add(key) && !touching.Contains(key)) { Send(a, b); Send(b, a); }
                }
            }
            touching = now;
        }

        static void Send(Collider to, Collider other)
        {
            if (!to.Live || !other.Live) return;
            // A disabled script gets no OnTriggerEnter in this stub, where Unity sends trigger
            // messages to disabled MonoBehaviours too.
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour m && m.triggerEnter != null && m.enabled) Engine.Guard(() => m.triggerEnter(other));
        }
    }
}
