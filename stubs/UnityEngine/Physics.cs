// Unity engine stand-in: colliders, the character controller and ray casts. Colliders are boxes;
// Physics.Raycast hits the nearest enabled collider of an active object on the layers asked for. A
// character controller, moved by its transform, sends OnTriggerEnter/OnTriggerExit for the trigger
// colliders it comes to overlap or leaves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Floor", "DungeonCharacter", "NGUI", "Role", "Item" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The box in local space.</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>World-space axis-aligned bounds of the box.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }

        internal bool Live { get { return enabled && !m_destroyed && gameObject.activeInHierarchy; } }

        /// <summary>Ray against the box in its own space; distance along the world ray.</summary>
        internal bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds local = LocalBox;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            // tmin starts at 0, so a ray whose origin is inside the box hits at distance 0 at the
            // origin. Unity's raycasts do not detect a collider they start inside.
            float tmin = 0f, tmax = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float min = local.min[axis], max = local.max[axis];
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min || o[axis] > max) return false;
                    continue;
                }
                float t1 = (min - o[axis]) / d[axis], t2 = (max - o[axis]) / d[axis];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin > maxDistance) return false;
            Vector3 p = ray.GetPoint(tmin);
            // The normal here is just the reversed ray direction. In Unity it is the normal of the
            // surface that was hit.
            hit = new RaycastHit { point = p, distance = tmin, collider = this, normal = -ray.direction };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        internal readonly HashSet<Collider> m_touching = new HashSet<Collider>();

        /// <summary>
        /// A box stands in for Unity's capsule. With radius 0.5 and height 2 it is 1 x 2 x 1, so
        /// trigger overlap also counts the box's corners, which a capsule would not reach.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.Live) yield return c;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                RaycastHit h;
                // Character controllers are skipped, so a ray never hits one in this stub. Unity's
                // raycasts do hit a CharacterController like any other collider.
                if (c is CharacterController) continue;
                if (c.Intersect(ray, distance, out h) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        /// <summary>The physics step of a frame: triggers entered or left by controllers moved through their transform.</summary>
        internal static void Step()
        {
            foreach (Collider c in Colliders(~0))
                if (c is CharacterController cc) UpdateTriggers(cc, cc.m_touching);
        }

        /// <summary>Sends trigger messages to both objects when a moving controller enters or leaves a trigger.</summary>
        internal static void UpdateTriggers(Collider mover, HashSet<Collider> touching)
        {
            Bounds b = mover.bounds;
            HashSet<Collider> now = new HashSet<Collider>();
            foreach (Collider c in Colliders(~0))
                if (c != mover && c.isTrigger && c.bounds.Intersects(b)) now.Add(c);
            foreach (Collider c in now)
            {
                if (touching.Contains(c)) continue;
                c.gameObject.SendMessage("OnTriggerEnter", mover, SendMessageOptions.DontRequireReceiver);
                mover.gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
            }
            foreach (Collider c in touching)
            {
                if (now.Contains(c) || c.m_destroyed) continue;
                c.gameObject.SendMessage("OnTriggerExit", mover, SendMessageOptions.DontRequireReceiver);
                mover.gameObject.SendMessage("OnTriggerExit", c, SendMessageOptions.DontRequireReceiver);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
