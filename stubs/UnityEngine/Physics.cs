// Stand-in for Unity's colliders and physics queries (Unity engine): world-space bounds of boxes, spheres, capsules
// and character controllers; each frame, overlapping pairs of which one is a trigger get OnTriggerEnter/Stay/Exit;
// raycasts hit those bounds. No other physics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Every collider here is an axis-aligned world box built by World, whatever its shape. Unlike
    /// Unity, trigger messages need no Rigidbody on either object, and raycasts test those boxes
    /// rather than the real shape.
    /// </summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        protected Bounds World(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ext = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = r * (i == 0 ? new Vector3(half.x, 0, 0) : i == 1 ? new Vector3(0, half.y, 0) : new Vector3(0, 0, half.z));
                ext += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
            }
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return World(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Unity scales a sphere's radius by the largest axis of lossyScale; here each axis is
        /// scaled apart and the box grows under rotation: radius 0.5 turned 45° about y gives a box
        /// about 1.414 wide in x and z instead of 1.
        /// </summary>
        public override Bounds bounds { get { return World(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                float h = Mathf.Max(height, radius * 2f);
                if (direction == 0) size.x = h; else if (direction == 1) size.y = h; else size.z = h;
                return World(center, size);
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f, skinWidth = 0.08f;
        /// <summary>
        /// Unity sets isGrounded from the last Move touching something below; here it only checks
        /// that the position's y is at most 0.01.
        /// </summary>
        public bool isGrounded { get { return transform.position.y <= 0.01f; } }
        public override Bounds bounds { get { return World(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names (its tag manager); the start adds its own.</summary>
        public static readonly string[] Layers = new string[32];
        static LayerMask() { Layers[0] = "Default"; Layers[1] = "TransparentFX"; Layers[2] = "Ignore Raycast"; Layers[4] = "Water"; Layers[5] = "UI"; }

        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(Layers, layerName); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Reset() { colliders.Clear(); touching.Clear(); }
        internal static void Add(Collider c) { colliders.Add(c); }

        static bool Live(Collider c) { return c.Alive && c.isEnabled && !c.go.IsAsset && c.go.activeInHierarchy; }

        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            List<KeyValuePair<Collider, Bounds>> live = colliders.Where(Live).Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds))
                .OrderBy(p => p.Value.min.z).ToList();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                Bounds a = live[i].Value;
                for (int j = i + 1; j < live.Count && live[j].Value.min.z <= a.max.z; j++)
                {
                    Collider ca = live[i].Key, cb = live[j].Key;
                    if (!ca.isTrigger && !cb.isTrigger || ca.go == cb.go || !a.Intersects(live[j].Value)) continue;
                    now.Add(ca.id < cb.id ? new KeyValuePair<Collider, Collider>(ca, cb) : new KeyValuePair<Collider, Collider>(cb, ca));
                }
            }
            foreach (var p in now)
            {
                string message = touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.Key, p.Value, message);
                Send(p.Value, p.Key, message);
            }
            foreach (var p in touching)
            {
                if (now.Contains(p) || !Live(p.Key) || !Live(p.Value)) continue;
                Send(p.Key, p.Value, "OnTriggerExit");
                Send(p.Value, p.Key, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (!to.Alive || !other.Alive) return;
            foreach (Component c in to.go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.Alive && mb.awoken) Engine.Call(mb, message, new object[] { other });
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        /// <summary>
        /// Unity leaves the order of RaycastAll's hits undefined; here they come sorted nearest
        /// first.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction, maxDistance, DefaultRaycastLayers);
        }

        static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider c in colliders.Where(Live))
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                float dist;
                if (Hit(c.bounds, origin, d, out dist) && dist <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = dist, point = origin + d * dist });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// A ray that starts inside a box hits it here at distance 0, whereas Unity's raycasts skip
        /// colliders the ray starts inside.
        /// </summary>
        static bool Hit(Bounds b, Vector3 o, Vector3 d, out float dist)
        {
            float tmin = 0f, tmax = float.MaxValue;
            float[] org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f) { if (org[i] < mn[i] || org[i] > mx[i]) { dist = 0; return false; } continue; }
                float t1 = (mn[i] - org[i]) / dir[i], t2 = (mx[i] - org[i]) / dir[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            dist = tmin;
            return tmin <= tmax;
        }
    }
}
