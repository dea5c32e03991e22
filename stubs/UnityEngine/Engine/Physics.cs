// Plain stand-in for Unity's physics (engine not on any registry): members the game calls only.
// Colliders are spheres, oriented boxes or capsules; trigger messages, raycasts, overlaps and OnMouse* messages run for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Rigidbody has no members and nothing moves here, unlike Unity, which simulates it. In this
    /// code it only groups colliders through attachedRigidbody, for trigger pairing and for who
    /// gets messages.
    /// </summary>
    public class Rigidbody : Component { }

    // A plain Collider (no shape set) counts as a sphere of radius 0.5.
    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Live || !RayHit(ray, out float t) || t > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(t), distance = t };
            return true;
        }

        internal bool Live { get { return this && m_enabled && gameObject.activeInHierarchy; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        // Radius of the sphere that holds the whole shape.
        internal virtual float WorldRadius { get { return 0.5f * MaxAbs(transform.lossyScale); } }
        // Distance from a point to the shape (0 inside).
        internal virtual float Distance(Vector3 p) { return Math.Max(0f, (p - WorldCenter).magnitude - WorldRadius); }
        // Entry distance of a ray that starts outside the shape.
        internal virtual bool RayHit(Ray ray, out float t) { return SphereRay(WorldCenter, WorldRadius, ray, out t); }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

        internal static bool SphereRay(Vector3 c, float r, Ray ray, out float t)
        {
            t = 0f;
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f || b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }

        // Box helpers: localCenter and size in the collider's local space, scaled by lossyScale, turned by rotation.
        internal Vector3 BoxHalf(Vector3 size)
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }
        internal float BoxDistance(Vector3 half, Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - WorldCenter);
            var q = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            return (l - q).magnitude;
        }
        internal bool BoxRay(Vector3 half, Ray ray, out float t)
        {
            t = 0f;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { half.x, half.y, half.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-9f) { if (Math.Abs(oa[i]) > ha[i]) return false; continue; }
                float t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || float.IsInfinity(tmin)) return false;
            t = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override float WorldRadius { get { return BoxHalf(size).magnitude; } }
        internal override float Distance(Vector3 p) { return BoxDistance(BoxHalf(size), p); }
        internal override bool RayHit(Ray ray, out float t) { return BoxRay(BoxHalf(size), ray, out t); }
    }

    // Raycasts hit the capsule's holding sphere; overlaps use the real capsule.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        Vector3 Axis { get { return direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up; } }
        float ScaledRadius { get { return radius * MaxAbs(transform.lossyScale); } }
        float HalfSegment
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float along = Math.Abs(direction == 0 ? s.x : direction == 2 ? s.z : s.y);
                return Math.Max(0f, height * 0.5f * along - ScaledRadius);
            }
        }

        internal override Vector3 LocalCenter { get { return center; } }
        internal override float WorldRadius { get { return HalfSegment + ScaledRadius; } }
        internal override float Distance(Vector3 p)
        {
            Vector3 c = WorldCenter, a = transform.rotation * Axis;
            float h = HalfSegment, k = Mathf.Clamp(Vector3.Dot(p - c, a), -h, h);
            return Math.Max(0f, (p - (c + a * k)).magnitude - ScaledRadius);
        }
        internal override bool RayHit(Ray ray, out float t) { return SphereRay(WorldCenter, WorldRadius, ray, out t); }
    }

    // The mesh's vertex bounds stand for the mesh.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.VertexBounds() : new Bounds(Vector3.zero, Vector3.zero); } }
        internal override Vector3 LocalCenter { get { return LocalBounds.center; } }
        internal override float WorldRadius { get { return BoxHalf(LocalBounds.size).magnitude; } }
        internal override float Distance(Vector3 p) { return BoxDistance(BoxHalf(LocalBounds.size), p); }
        internal override bool RayHit(Ray ray, out float t) { return BoxRay(BoxHalf(LocalBounds.size), ray, out t); }
    }

    /// <summary>
    /// Collider2D does not derive from Collider here, so Physics.Step, the raycasts and the
    /// overlaps never see it and no 2D trigger messages are sent. Unity's 2D physics does send
    /// them.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        static Dictionary<(int, int), (Collider a, Collider b)> s_contacts = new Dictionary<(int, int), (Collider, Collider)>();
        static GameObject s_mouseOver, s_mouseDown;

        static IEnumerable<Collider> LiveColliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders(layerMask))
                if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Hits(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Hits(ray, maxDistance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders(layerMask).Where(c => c.Distance(position) <= radius).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        // A sphere collider (or else the smaller shape's holding sphere) tested against the other's real shape.
        static bool Overlaps(Collider a, Collider b)
        {
            bool aSphere = a is SphereCollider || (!(b is SphereCollider) && a.WorldRadius <= b.WorldRadius);
            Collider s = aSphere ? a : b, o = aSphere ? b : a;
            return o.Distance(s.WorldCenter) <= s.WorldRadius;
        }

        static void Send(Collider to, string message, Collider other)
        {
            var receivers = new List<GameObject> { to.gameObject };
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, to.gameObject)) receivers.Add(rb.gameObject);
            foreach (GameObject go in receivers)
                if (go) go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        static void SendPair(string message, Collider a, Collider b, bool needLive)
        {
            if (!needLive || (a.Live && b.Live)) Send(a, message, b);
            if (!needLive || (a.Live && b.Live)) Send(b, message, a);
        }

        // Called by the frame loop after FixedUpdate: trigger enter/stay/exit, then the OnMouse* messages.
        internal static void Step()
        {
            Collider[] live = LiveColliders(AllLayers).ToArray();
            Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(int, int), (Collider a, Collider b)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Two solid colliders are skipped, so no OnCollision messages are ever sent,
                    // unlike Unity. Pairs also need no Rigidbody here, whereas Unity sends a
                    // trigger message only when one side has a Rigidbody or CharacterController.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!Overlaps(a, b)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = (a, b);
                }
            Dictionary<(int, int), (Collider a, Collider b)> before = s_contacts;
            s_contacts = now;
            foreach (KeyValuePair<(int, int), (Collider a, Collider b)> p in now.ToArray())
                SendPair(before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter", p.Value.a, p.Value.b, true);
            foreach (KeyValuePair<(int, int), (Collider a, Collider b)> p in before)
                if (!now.ContainsKey(p.Key)) SendPair("OnTriggerExit", p.Value.a, p.Value.b, false);
            SendMouseEvents();
        }

        static void SendMouse(GameObject go, string message)
        {
            if (go) go.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }

        // Unity's OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton for the collider under the pointer (touches act as the mouse).
        static void SendMouseEvents()
        {
            Camera cam = Camera.main;
            GameObject over = null;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) over = hit.collider.gameObject;
            if (!ReferenceEquals(over, s_mouseOver))
            {
                SendMouse(s_mouseOver, "OnMouseExit");
                s_mouseOver = over;
                SendMouse(over, "OnMouseEnter");
            }
            SendMouse(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0)) { s_mouseDown = over; SendMouse(over, "OnMouseDown"); }
            else if (Input.GetMouseButton(0)) SendMouse(s_mouseDown, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && s_mouseDown != null)
            {
                SendMouse(s_mouseDown, "OnMouseUp");
                if (ReferenceEquals(s_mouseDown, over)) SendMouse(over, "OnMouseUpAsButton");
                s_mouseDown = null;
            }
        }

        internal static void Reset()
        {
            s_contacts = new Dictionary<(int, int), (Collider, Collider)>();
            s_mouseOver = s_mouseDown = null;
        }
    }
}
