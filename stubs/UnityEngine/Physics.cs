// Stands in for part of the Unity engine: plain box physics (colliders, CharacterController, raycasts, triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>Base of the colliders: an axis-aligned box in world space.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world-space box (scale and rotation are not applied).</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Enabled and on an active object: takes part in queries and triggers.</summary>
        internal bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>A box at transform.position + center with the given size.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    /// <summary>
    /// An upright capsule moved by Move. A non-trigger box beside the body at the new x/z
    /// footprint stops a sideways move when its top is higher than the bottom plus stepOffset, and
    /// lifts the bottom onto its top when within it. Moving down, it stops on the top of the
    /// highest non-trigger box its bottom would pass through within its footprint, and then is
    /// grounded. Ceilings do not block it.
    /// </summary>
    public class CharacterController : Collider
    {
        private const float Tolerance = 1e-4f;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;

        /// <summary>True when the last Move was stopped by a box below.</summary>
        public bool isGrounded { get; private set; }

        /// <summary>Capsule's axis-aligned box: radius across, height (at least the diameter) tall.</summary>
        public override Bounds bounds
        {
            get
            {
                float r = radius;
                return new Bounds(transform.position + center, new Vector3(r * 2f, Math.Max(height, r * 2f), r * 2f));
            }
        }

        /// <summary>Translates by motion (world space). Does nothing while disabled or inactive.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!IsLive) return CollisionFlags.None;
            Vector3 start = transform.position;
            Vector3 target = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            float halfHeight = Math.Max(height, radius * 2f) * 0.5f;
            float bottom = start.y + center.y - halfHeight;
            float lifted = bottom;
            List<BoxCollider> solids = Solids();
            foreach (BoxCollider box in solids)
            {
                Bounds b = box.bounds;
                if (b.max.y <= lifted || b.min.y >= bottom + 2f * halfHeight || !Covers(b, target)) continue;
                if (b.max.y <= bottom + stepOffset + Tolerance) lifted = b.max.y;
                else if (motion.x != 0f || motion.z != 0f) return Move(new Vector3(0f, motion.y, 0f)) | CollisionFlags.Sides;
            }
            target.y += lifted - bottom;
            if (motion.y < 0f)
            {
                float bottomBefore = lifted;
                float bottomAfter = bottomBefore + motion.y;
                float landing = float.NegativeInfinity;
                foreach (BoxCollider box in solids)
                {
                    Bounds b = box.bounds;
                    float top = b.max.y;
                    if (bottomBefore < top - Tolerance || bottomAfter > top || top <= landing) continue;
                    if (Covers(b, target)) landing = top;
                }
                if (!float.IsNegativeInfinity(landing))
                {
                    target.y = landing - center.y + halfHeight;
                    flags |= CollisionFlags.Below;
                }
            }
            transform.position = target;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        /// <summary>The live non-trigger boxes of other objects.</summary>
        private List<BoxCollider> Solids()
        {
            return Physics.LiveColliders<BoxCollider>().FindAll(box => !box.isTrigger && !Physics.IsSelfOrChild(box.transform, transform));
        }

        /// <summary>True when the box's x/z extent meets the footprint (radius around the axis) at position.</summary>
        private bool Covers(Bounds b, Vector3 position)
        {
            float footX = position.x + center.x, footZ = position.z + center.z;
            float dx = footX - Mathf.Clamp(footX, b.min.x, b.max.x);
            float dz = footZ - Mathf.Clamp(footZ, b.min.z, b.max.z);
            return dx * dx + dz * dz <= radius * radius;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>Trigger boxes each controller overlapped at the last StepTriggers.</summary>
        private static readonly Dictionary<CharacterController, List<BoxCollider>> s_inside =
            new Dictionary<CharacterController, List<BoxCollider>>();

        static Physics()
        {
            EngineLoop.Resetting += () => s_inside.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Cast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// True when a box collider on a layer in layermask overlaps the box (an oriented box is
        /// taken as the axis-aligned box around it; touching faces do not count).
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation,
            int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            Bounds query = new Bounds(center, e * 2f);
            foreach (BoxCollider box in LiveColliders<BoxCollider>())
            {
                if (Matches(box, layermask, queryTriggerInteraction) && Overlap(query, box.bounds)) return true;
            }
            return false;
        }

        /// <summary>
        /// Host side, once a frame (called by EngineLoop.Step): each enabled CharacterController that
        /// came into or left a trigger box since the last call sends OnTriggerEnter/OnTriggerExit
        /// (Collider other) to both objects. A pair whose controller or trigger is disabled, inactive
        /// or destroyed is dropped without a message. Triggers on the controller's object or its
        /// children are skipped.
        /// </summary>
        internal static void StepTriggers()
        {
            List<BoxCollider> triggers = new List<BoxCollider>();
            foreach (BoxCollider box in LiveColliders<BoxCollider>())
            {
                if (box.isTrigger) triggers.Add(box);
            }
            List<CharacterController> controllers = LiveColliders<CharacterController>();
            foreach (CharacterController gone in new List<CharacterController>(s_inside.Keys))
            {
                if (!controllers.Contains(gone)) s_inside.Remove(gone);
            }
            foreach (CharacterController controller in controllers)
            {
                List<BoxCollider> before;
                if (!s_inside.TryGetValue(controller, out before)) before = new List<BoxCollider>();
                List<BoxCollider> now = new List<BoxCollider>();
                Bounds body = controller.bounds;
                foreach (BoxCollider trigger in triggers)
                {
                    if (!IsSelfOrChild(trigger.transform, controller.transform) && Overlap(body, trigger.bounds)) now.Add(trigger);
                }
                s_inside[controller] = now;
                foreach (BoxCollider trigger in before)
                {
                    if (!now.Contains(trigger) && triggers.Contains(trigger)) Send("OnTriggerExit", controller, trigger);
                }
                foreach (BoxCollider trigger in now)
                {
                    if (!before.Contains(trigger)) Send("OnTriggerEnter", controller, trigger);
                }
            }
        }

        private static void Send(string message, CharacterController controller, BoxCollider trigger)
        {
            if (controller.IsLive) controller.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
            if (trigger.IsLive) trigger.gameObject.SendMessage(message, controller, SendMessageOptions.DontRequireReceiver);
        }

        private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.x == 0f && dir.y == 0f && dir.z == 0f) return false;
            bool found = false;
            float best = maxDistance;
            foreach (BoxCollider box in LiveColliders<BoxCollider>())
            {
                if (!Matches(box, layerMask, query)) continue;
                float distance;
                if (Enter(box.bounds, origin, dir, out distance) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, collider = box };
                }
            }
            return found;
        }

        /// <summary>Where a ray starting outside (or on) the box enters it.</summary>
        private static bool Enter(Bounds b, Vector3 origin, Vector3 dir, out float distance)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { b.min.x, b.min.y, b.min.z };
            float[] hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin) tMin = near;
                if (far < tMax) tMax = far;
            }
            distance = Math.Max(tMin, 0f);
            // A ray starting inside a box does not hit it (a start within the tolerance of a face does).
            return tMin <= tMax && tMin >= -1e-4f;
        }

        /// <summary>Layer in mask; triggers only with Collide or UseGlobal (Unity's default hits triggers).</summary>
        private static bool Matches(Collider collider, int layerMask, QueryTriggerInteraction query)
        {
            if ((layerMask & (1 << collider.gameObject.layer)) == 0) return false;
            return !collider.isTrigger || query != QueryTriggerInteraction.Ignore;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
            return alo.x < bhi.x && ahi.x > blo.x && alo.y < bhi.y && ahi.y > blo.y && alo.z < bhi.z && ahi.z > blo.z;
        }

        internal static List<T> LiveColliders<T>() where T : Collider
        {
            List<T> live = new List<T>();
            foreach (T collider in Object.FindObjectsOfType<T>())
            {
                if (collider.IsLive) live.Add(collider);
            }
            return live;
        }

        internal static bool IsSelfOrChild(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root) return true;
            }
            return false;
        }
    }
}
