// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, RaycastHit and Physics. There is no physics
// simulation: colliders are their world bounding boxes. Raycasts test those boxes (nearest hit first, by layer
// mask, enabled colliders on active objects only). Each frame the overlaps of trigger colliders are compared
// with the last frame's, and OnTriggerEnter/OnTriggerExit(Collider) are sent to both objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static readonly List<Collider> s_All = new List<Collider>();

        static Collider()
        {
            EngineLoop.Advance += dt => Physics.UpdateTriggers(s_All);
            EngineLoop.Resetting += () => s_All.Clear();
        }

        bool m_Enabled = true;

        public bool isTrigger;

        protected Collider() { s_All.Add(this); }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal override bool EnabledFlag { get { return m_Enabled; } }

        /// <summary>The world box; a plain Collider is a unit cube through its transform.</summary>
        internal virtual Bounds WorldBounds { get { return LocalBox(Vector3.zero, Vector3.one); } }

        internal Bounds LocalBox(Vector3 center, Vector3 size) { return WorldBox.Of(transform, center, size); }

        internal bool Live { get { return !m_Destroyed && EngineLoop.IsLiveAndEnabled(this); } }

        /// <summary>Casts against this collider only.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!Live || !Physics.HitBox(WorldBounds, ray, out d) || d > maxDistance) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(d), d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds { get { return LocalBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Bounds WorldBounds { get { return LocalBox(center, Vector3.one * (radius * 2f)); } }
    }

    public struct RaycastHit
    {
        readonly Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Vector3 point { get; private set; }
        public float distance { get; private set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        static readonly List<KeyValuePair<Collider, Collider>> s_Touching = new List<KeyValuePair<Collider, Collider>>();

        static Physics()
        {
            EngineLoop.Resetting += () => s_Touching.Clear();
        }

        /// <summary>The nearest enabled collider on an active object in the mask whose box the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                if (!HitBox(c.WorldBounds, ray, out d) || d > maxDistance) continue;
                if (found && d >= hitInfo.distance) continue;
                hitInfo = new RaycastHit(c, ray.GetPoint(d), d);
                found = true;
            }
            return found;
        }

        /// <summary>Slab test: where the ray enters the box; a ray starting inside does not hit it.</summary>
        internal static bool HitBox(Bounds b, Ray ray, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], dir = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(dir) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f) return false;
            distance = tMin;
            return true;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
                if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
            return true;
        }

        /// <summary>Sends trigger enter/exit for pairs with at least one trigger. A collider that is disabled or
        /// destroyed leaves its pairs without an exit message, as in the engine.</summary>
        internal static void UpdateTriggers(List<Collider> all)
        {
            all.RemoveAll(c => c.m_Destroyed);
            List<Collider> live = all.FindAll(c => c.Live);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject
                        && Overlap(live[i].WorldBounds, live[j].WorldBounds))
                        now.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));

            foreach (KeyValuePair<Collider, Collider> p in s_Touching.ToArray())
            {
                if (now.Contains(p)) continue;
                s_Touching.Remove(p);
                if (!p.Key.Live || !p.Value.Live) continue;
                p.Key.gameObject.SendMessage("OnTriggerExit", p.Value, SendMessageOptions.DontRequireReceiver);
                p.Value.gameObject.SendMessage("OnTriggerExit", p.Key, SendMessageOptions.DontRequireReceiver);
            }
            foreach (KeyValuePair<Collider, Collider> p in now)
            {
                if (s_Touching.Contains(p)) continue;
                s_Touching.Add(p);
                p.Key.gameObject.SendMessage("OnTriggerEnter", p.Value, SendMessageOptions.DontRequireReceiver);
                p.Value.gameObject.SendMessage("OnTriggerEnter", p.Key, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
