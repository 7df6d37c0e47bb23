// Stand-in for Unity's physics (minimal): rigidbodies move by velocity and gravity over a floor at y = 0; colliders are
// spheres; overlapping rigidbodies exchange momentum and get OnCollisionEnter; raycasts hit the spheres. Nothing more.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        // A force given at once, as Unity's default ForceMode.Force over one physics step.
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * (SceneStandIn.FrameTime / mass); }
    }

    // A sphere of radius 0.5 in the object's scale.
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
        internal Vector3 center { get { return transform.position; } }
        internal float radius { get { Vector3 s = transform.localScale; return 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal Rigidbody body { get { return go.components.OfType<Rigidbody>().FirstOrDefault(); } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        Transform m_transform;
        public Collider collider { get; internal set; }
        // Settable for a UI hit that no collider makes (the host's touch on an object).
        public Transform transform { get { return collider != null ? collider.transform : m_transform; } set { m_transform = value; } }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return SceneStandIn.AllActive().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody b in SceneStandIn.AllActive().SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (b.isKinematic) continue;
                b.velocity += gravity * dt;
                Transform t = b.transform;
                t.position += b.velocity * dt;
                if (b.angularVelocity.sqrMagnitude > 0) t.rotation = Quaternion.AngleAxis(b.angularVelocity.magnitude * dt * Mathf.Rad2Deg, b.angularVelocity) * t.rotation;
                Collider own = b.gameObject.components.OfType<Collider>().FirstOrDefault();
                float floor = own != null ? own.radius : 0;
                if (t.position.y < floor) { t.position = new Vector3(t.position.x, floor, t.position.z); if (b.velocity.y < 0) b.velocity.y = 0; }
            }
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], c = all[j];
                    Rigidbody ra = a.body, rc = c.body;
                    bool movesA = ra != null && !ra.isKinematic, movesC = rc != null && !rc.isKinematic;
                    // Pairs where neither body moves are skipped, so a kinematic body never meets
                    // a static collider or trigger. In Unity, a kinematic rigidbody entering a
                    // static trigger gets OnTriggerEnter.
                    if (!movesA && !movesC) continue;
                    Vector3 d = c.center - a.center;
                    float overlap = a.radius + c.radius - d.magnitude;
                    if (overlap <= 0) continue;
                    now.Add((a, c));
                    if (!touching.Contains((a, c))) enters.Add((a, c));
                    if (a.isTrigger || c.isTrigger) continue;
                    Vector3 n = d.sqrMagnitude > 1e-8f ? d.normalized : Vector3.up;
                    float ia = movesA ? 1f / ra.mass : 0, ic = movesC ? 1f / rc.mass : 0;
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vc = rc != null ? rc.velocity : Vector3.zero;
                    float approach = Vector3.Dot(va - vc, n);
                    if (approach > 0)
                    {
                        // Twice the approach speed makes every bounce fully elastic. Unity's
                        // default physic material has zero bounciness, so bodies there don't
                        // rebound like this.
                        Vector3 impulse = n * (2f * approach / (ia + ic));
                        if (movesA) ra.velocity -= impulse * ia;
                        if (movesC) rc.velocity += impulse * ic;
                    }
                    if (movesA) a.transform.position -= n * (overlap * ia / (ia + ic));
                    if (movesC) c.transform.position += n * (overlap * ic / (ia + ic));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((Collider a, Collider c) in enters)
            {
                if (a.isTrigger || c.isTrigger) { a.SendMessage("OnTriggerEnter", c); c.SendMessage("OnTriggerEnter", a); continue; }
                a.SendMessage("OnCollisionEnter", new Collision { collider = c });
                c.SendMessage("OnCollisionEnter", new Collision { collider = a });
            }
        }

        /// <summary>
        /// Without a mask these casts test every layer, whereas Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return Cast(new Ray(origin, direction), float.MaxValue, ~0); }

        public static bool Raycast(Ray ray, float distance, int layerMask) { return Cast(ray, distance, layerMask).Length > 0; }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            RaycastHit[] hits = Cast(ray, float.MaxValue, ~0);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        static RaycastHit[] Cast(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 oc = c.center - ray.origin;
                float along = Vector3.Dot(oc, ray.direction), miss = oc.sqrMagnitude - along * along, r2 = c.radius * c.radius;
                if (miss > r2) continue;
                float t = along - (float)System.Math.Sqrt(r2 - miss);
                // A ray that starts inside a sphere hits it at the point where it leaves. Unity
                // reports no collider that contains the ray's origin.
                if (t < 0) t = along + (float)System.Math.Sqrt(r2 - miss);
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit { collider = c, distance = t });
            }
            // Hits are sorted nearest first, whereas Unity's RaycastAll returns its hits in no set
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    // A perspective camera of 60 degrees looking along its forward, over the Screen's size; an orthographic one (NGUI's)
    // sees orthographicSize units up and down from its centre.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 1f;

        Vector3 View(Vector3 p)
        {
            float tan = (float)System.Math.Tan(30 * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            return new Vector3((2 * p.x / Screen.width - 1) * tan * aspect, (2 * p.y / Screen.height - 1) * tan, 1);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            if (!orthographic) return transform.position + transform.rotation * (View(p) * p.z);
            float size = orthographicSize, aspect = (float)Screen.width / Screen.height;
            return transform.position + transform.rotation * new Vector3((2 * p.x / Screen.width - 1) * size * aspect, (2 * p.y / Screen.height - 1) * size, p.z);
        }
        /// <summary>
        /// Rays start at the camera's position and fan out even when the camera is orthographic.
        /// Unity starts them on the near plane, and makes them parallel for an orthographic camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, transform.rotation * View(p)); }
    }

    // Silent: a looping clip plays from Play until Stop; a one-shot has no length.
    public class AudioSource : Behaviour
    {
        bool m_playing;
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public void Play() { m_playing = loop; }
        public void Stop() { m_playing = false; }
        public bool isPlaying { get { return m_playing; } }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public void Play() { }
        public void Clear() { }
    }
}
