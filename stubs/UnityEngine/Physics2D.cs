// Stand-in for the Unity engine's 2D physics, as plain axis-aligned boxes: gravity and velocity
// of bodies, push-out on landing, enter messages for triggers and collisions, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// No body type, mass or drag here, so every body falls under gravity and moves by its
    /// velocity; Unity's Rigidbody2D can also be kinematic or static.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 localSize => new Vector2(0, 0);

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Only position and lossy scale count, so rotation and any collider offset are
                // ignored; Unity's bounds enclose the rotated, offset shape in world space.
                return new Bounds(transform.position, new Vector3(Math.Abs(localSize.x * s.x), Math.Abs(localSize.y * s.y)));
            }
        }

        internal Rigidbody2D body => GetComponent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 localSize => size;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float touching = 1e-3f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.ActiveObjects().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b, out float x, out float y)
        {
            x = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
            y = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
            return a.size.x > 0 && a.size.y > 0 && b.size.x > 0 && b.size.y > 0 && x > -touching && y > -touching;
        }

        /// <summary>One fixed step: move the bodies, push them out of solids, send enter messages.</summary>
        internal static void Step()
        {
            float dt = Engine.fixedStep;
            List<Collider2D> all = Colliders();
            var faces = new Dictionary<(Collider2D, Collider2D), ContactPoint2D[]>();
            foreach (Rigidbody2D body in Engine.ActiveObjects().SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
            {
                body.velocity = body.velocity + gravity * body.gravityScale * dt;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                foreach (Collider2D mine in body.GetComponents<Collider2D>().Where(c => !c.isTrigger))
                    foreach (Collider2D other in all.Where(o => !o.isTrigger && o.gameObject != body.gameObject))
                    {
                        Bounds a = mine.bounds, b = other.bounds;
                        if (!Overlap(a, b, out float px, out float py) || px <= 0 || py <= 0) continue;
                        faces[Key(mine, other)] = Face(a, b, px < py);
                        // A plain push-out along the shallower axis, with velocity zeroed on that
                        // axis, rather than Unity's solver with its friction and bounce.
                        Vector3 push = px < py
                            ? new Vector3(a.center.x < b.center.x ? -px : px, 0)
                            : new Vector3(0, a.center.y < b.center.y ? -py : py);
                        body.transform.position = body.transform.position + push;
                        body.velocity = px < py ? new Vector2(0, body.velocity.y) : new Vector2(body.velocity.x, 0);
                    }
            }

            var current = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && a.body == null && b.body == null) continue;
                    if (!Overlap(a.bounds, b.bounds, out float px, out float py)) continue;
                    var key = Key(a, b);
                    current.Add(key);
                    if (!contacts.Contains(key)) entered.Add(key);
                    if (!trigger && !faces.ContainsKey(key)) faces[key] = Face(key.Item1.bounds, key.Item2.bounds, px < py);
                }
            contacts = current;

            // Only enter messages go out; Unity also sends the Stay and Exit messages for
            // collisions and triggers.
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a, "OnTriggerEnter2D", b);
                    SendAll(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    ContactPoint2D[] points = faces[(a, b)];
                    SendAll(a, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = points });
                    SendAll(b, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = points });
                }
            }
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) =>
            a.id < b.id ? (a, b) : (b, a);

        /// <summary>Contact points on the face of b that a touches, along the shallower axis.</summary>
        static ContactPoint2D[] Face(Bounds a, Bounds b, bool sideways)
        {
            float lowX = Math.Max(a.min.x, b.min.x), highX = Math.Min(a.max.x, b.max.x);
            float lowY = Math.Max(a.min.y, b.min.y), highY = Math.Min(a.max.y, b.max.y);
            if (sideways)
            {
                float x = a.center.x < b.center.x ? b.min.x : b.max.x;
                return new[] { new ContactPoint2D { point = new Vector2(x, lowY) }, new ContactPoint2D { point = new Vector2(x, highY) } };
            }
            float y = a.center.y < b.center.y ? b.min.y : b.max.y;
            return new[] { new ContactPoint2D { point = new Vector2(lowX, y) }, new ContactPoint2D { point = new Vector2(highX, y) } };
        }

        static void SendAll(Collider2D target, string message, object arg)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in target.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, message, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestDistance = float.MaxValue;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float enter = 0, exit = distance;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref enter, ref exit)) continue;
                if (!Slab(origin.y, direction.y, b.min.y, b.max.y, ref enter, ref exit)) continue;
                if (enter < bestDistance)
                {
                    bestDistance = enter;
                    best = new RaycastHit2D { collider = c, distance = enter };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }
}
