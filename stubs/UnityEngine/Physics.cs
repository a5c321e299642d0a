// Stand-in for the Unity engine's 2D physics, kept plain: box colliders, bodies that fall under
// gravity, move by their velocity and stop on top of a solid collider they fall onto, trigger
// enter/stay/exit messages for every overlapping pair where one side is a trigger, and the
// OverlapCircleAll and Linecast queries. No rotation, friction or joints.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 LocalSize => Vector2.one;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                var worldSize = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0);
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
                center.z = 0;
                return new Bounds(center, worldSize);
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider?.gameObject;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal Vector2? pendingMove;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Both modes change velocity at once and treat the mass as 1; in Unity, AddForce divides
        /// by the body's mass and the change shows in velocity only after the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        /// <summary>Applied at the next physics step.</summary>
        public void MovePosition(Vector2 target) => pendingMove = target;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private const float epsilon = 1e-4f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;
        internal static readonly Dictionary<(Collider2D, Collider2D), bool> Contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        private static readonly List<(Collider2D, Collider2D)> pendingExits = new List<(Collider2D, Collider2D)>();

        private static List<Collider2D> LiveColliders() =>
            Engine.LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider2D>())
                .Where(c => c.Live)
                .ToList();

        private static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>
        /// The default mask of -1 takes in every layer, including Ignore Raycast; Unity's default,
        /// DefaultRaycastLayers, leaves that layer out. Linecast below has the same default.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            LiveColliders().Where(c => InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger) && CircleHits(c.bounds, point, radius)).ToArray();

        private static bool CircleHits(Bounds b, Vector2 p, float radius)
        {
            float dx = Math.Max(b.min.x - p.x, Math.Max(0, p.x - b.max.x));
            float dy = Math.Max(b.min.y - p.y, Math.Max(0, p.y - b.max.y));
            return dx * dx + dy * dy <= radius * radius;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
        {
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (Collider2D c in LiveColliders())
            {
                if (InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger) && SegmentHits(c.bounds, start, end, out float t) && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = start + (end - start) * t, distance = (end - start).magnitude * t };
                }
            }
            return best;
        }

        private static bool SegmentHits(Bounds b, Vector2 start, Vector2 end, out float tMin)
        {
            tMin = 0f;
            float tMax = 1f;
            float[] s = { start.x, start.y }, d = { end.x - start.x, end.y - start.y };
            float[] lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (s[i] < lo[i] || s[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - s[i]) / d[i], t2 = (hi[i] - s[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            return true;
        }

        internal static void Forget(GameObject go)
        {
            foreach (var pair in Contacts.Keys.Where(p => p.Item1.gameObject == go || p.Item2.gameObject == go).ToList())
            {
                Contacts.Remove(pair);
                pendingExits.Add(pair);
            }
        }

        internal static void Forget(Collider2D collider)
        {
            foreach (var pair in Contacts.Keys.Where(p => p.Item1 == collider || p.Item2 == collider).ToList())
            {
                Contacts.Remove(pair);
                pendingExits.Add(pair);
            }
        }

        /// <summary>
        /// Only trigger messages are sent; solid contacts never produce the OnCollisionEnter2D,
        /// OnCollisionStay2D or OnCollisionExit2D messages that Unity sends.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = LiveColliders();
            foreach (Rigidbody2D body in Engine.LiveObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
            {
                if (!body.destroyed && body.simulated)
                {
                    Move(body, colliders);
                }
            }

            foreach (var (a, b) in pendingExits.ToList())
            {
                Notify(a, b, "OnTriggerExit2D");
            }
            pendingExits.Clear();

            colliders = LiveColliders();
            var bounds = colliders.ToDictionary(c => c, c => c.bounds);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any pair where one side is a trigger counts, even with no Rigidbody2D on
                    // either object; Unity sends trigger messages only when at least one of the
                    // two has a body.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(bounds[a], bounds[b]))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach (var pair in touching)
            {
                if (!pair.Item1.Live || !pair.Item2.Live)
                {
                    continue;
                }
                bool known = Contacts.ContainsKey(pair);
                Contacts[pair] = true;
                Notify(pair.Item1, pair.Item2, known ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in Contacts.Keys.Where(p => !touching.Contains(p)).ToList())
            {
                Contacts.Remove(pair);
                Notify(pair.Item1, pair.Item2, "OnTriggerExit2D");
            }
        }

        private static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x - epsilon && a.max.x > b.min.x + epsilon && a.min.y < b.max.y - epsilon && a.max.y > b.min.y + epsilon;

        private static void Notify(Collider2D a, Collider2D b, string message)
        {
            Deliver(a.gameObject, message, b);
            Deliver(b.gameObject, message, a);
        }

        private static void Deliver(GameObject receiver, string message, Collider2D other)
        {
            if (receiver.destroyed || !receiver.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in receiver.components.OfType<MonoBehaviour>().ToList())
            {
                if (script.awoken && !script.destroyed)
                {
                    Engine.Send(script, message, other);
                }
            }
        }

        private static void Move(Rigidbody2D body, List<Collider2D> colliders)
        {
            float dt = Time.fixedDeltaTime;
            if (body.pendingMove.HasValue)
            {
                body.position = body.pendingMove.Value;
                body.pendingMove = null;
            }
            if (body.bodyType == RigidbodyType2D.Static)
            {
                return;
            }
            if (body.bodyType == RigidbodyType2D.Dynamic)
            {
                body.velocity += gravity * body.gravityScale * dt;
            }
            Vector2 move = body.velocity * dt;
            Collider2D own = body.GetComponents<Collider2D>().FirstOrDefault(c => c.Live && !c.isTrigger);
            if (own != null && body.bodyType == RigidbodyType2D.Dynamic && move.y <= 0)
            {
                Bounds mine = own.bounds;
                float bottom = mine.min.y;
                float? landing = null;
                foreach (Collider2D other in colliders)
                {
                    if (other.isTrigger || other.gameObject == body.gameObject || !other.Live)
                    {
                        continue;
                    }
                    Bounds theirs = other.bounds;
                    float top = theirs.max.y;
                    bool across = mine.min.x + move.x < theirs.max.x - epsilon && mine.max.x + move.x > theirs.min.x + epsilon;
                    if (across && bottom >= top - 0.05f && bottom + move.y <= top && (landing == null || top > landing))
                    {
                        landing = top;
                    }
                }
                if (landing.HasValue)
                {
                    move.y = landing.Value - bottom;
                    body.velocity = new Vector2(body.velocity.x, 0);
                }
            }
            Vector3 p = body.transform.position;
            body.transform.position = new Vector3(p.x + move.x, p.y + move.y, p.z);
        }
    }
}
