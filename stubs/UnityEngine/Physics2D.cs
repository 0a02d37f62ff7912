// Stand-in for the Unity engine's 2D physics (Physics2D, Rigidbody2D, colliders, hits), written for this project.
// Axis-aligned boxes only: one BoxCollider2D per object, its body is the Rigidbody2D on the same object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public readonly GameObject gameObject;

        internal Collision2D(GameObject go)
        {
            gameObject = go;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        const float Eps = 0.001f;

        // Contacts of the last step: key (lower id, higher id, is trigger).
        static Dictionary<(int, int, bool), (Collider2D a, Collider2D b)> contacts = new();

        sealed class Shape
        {
            public BoxCollider2D c;
            public Rigidbody2D rb;
            public float x0, y0, x1, y1;

            public Shape(BoxCollider2D c, Rigidbody2D rb)
            {
                this.c = c;
                this.rb = rb;
                Vector3 p = c.transform.position;
                x0 = p.x - c.size.x / 2;
                x1 = p.x + c.size.x / 2;
                y0 = p.y - c.size.y / 2;
                y1 = p.y + c.size.y / 2;
            }

            public float Ox(Shape o) => Math.Min(x1, o.x1) - Math.Max(x0, o.x0);
            public float Oy(Shape o) => Math.Min(y1, o.y1) - Math.Max(y0, o.y0);
        }

        // Colliders that take part (active object, enabled, body simulated or none); dynamic bodies go to bodies.
        static List<Shape> Scan(List<(Rigidbody2D rb, Shape s)> bodies)
        {
            var live = new List<Shape>();
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb != null && !rb.simulated)
                    continue;
                BoxCollider2D c = go.GetComponent<BoxCollider2D>();
                Shape s = c != null && c.enabled ? new Shape(c, rb) : null;
                if (s != null)
                    live.Add(s);
                if (rb != null && rb.bodyType == RigidbodyType2D.Dynamic)
                    bodies?.Add((rb, s));
            }
            return live;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0)
                return;
            var bodies = new List<(Rigidbody2D rb, Shape s)>();
            List<Shape> live = Scan(bodies);

            // Fall, lowest first, onto the highest solid top below (a box sunk into one is lifted onto it).
            foreach (var (rb, s) in bodies.OrderBy(b => b.s?.y0 ?? 0))
            {
                float vy = rb.velocity.y - 9.81f * rb.gravityScale * dt, dy = vy * dt;
                if (s != null && !s.c.isTrigger)
                {
                    Shape under = null;
                    foreach (Shape o in live)
                        if (o != s && !o.c.isTrigger && s.Ox(o) > Eps && o.y0 < s.y0 && (under == null || o.y1 > under.y1))
                            under = o;
                    if (under != null && s.y0 + dy <= under.y1)
                    {
                        dy = under.y1 - s.y0;
                        vy = under.rb != null && under.rb.bodyType == RigidbodyType2D.Dynamic ? under.rb.velocity.y : 0;
                    }
                }
                if (s != null)
                {
                    s.y0 += dy;
                    s.y1 += dy;
                }
                rb.velocity = new Vector2(rb.velocity.x, vy);
                // Only the vertical fall moves a body: velocity.x is kept but never applied to the
                // position, and kinematic bodies never move, while Unity moves bodies along both
                // axes by their velocity.
                rb.transform.position += new Vector3(0, dy, 0);
            }

            // Contacts: solid pairs touching (not corner only), trigger pairs overlapping; at least one side with a body.
            var now = new Dictionary<(int, int, bool), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Shape p = live[i], q = live[j];
                    bool trig = p.c.isTrigger || q.c.isTrigger;
                    float ox = p.Ox(q), oy = p.Oy(q);
                    if ((p.rb != null || q.rb != null) && (trig ? ox > Eps && oy > Eps : ox >= -Eps && oy >= -Eps && Math.Max(ox, oy) > Eps))
                    {
                        int ip = p.c.GetInstanceID(), iq = q.c.GetInstanceID();
                        now[ip < iq ? (ip, iq, trig) : (iq, ip, trig)] = (p.c, q.c);
                    }
                }

            var old = contacts;
            contacts = now;
            foreach (var (k, (a, b)) in old)
                if (k.Item3 && !now.ContainsKey(k))
                    Send(a, b, "OnTriggerExit2D");
            foreach (var (k, (a, b)) in now)
            {
                if (k.Item3)
                    Send(a, b, old.ContainsKey(k) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                else if (!old.ContainsKey(k))
                    Send(a, b, "OnCollisionEnter2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string method)
        {
            To(a, b, method);
            To(b, a, method);
        }

        static void To(Collider2D self, Collider2D other, string method)
        {
            GameObject go = self.gameObject;
            if (go != null && go.activeInHierarchy)
                go.SendMessageByName(method, method == "OnCollisionEnter2D" ? new Collision2D(other.gameObject) : other);
        }

        // Callers cast with a zero direction: the hit is the solid collider containing the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored and triggers are skipped; Unity's Raycast sweeps
            // along the direction up to distance and, by default, hits triggers too.
            foreach (Shape s in Scan(null))
                if (!s.c.isTrigger && origin.x >= s.x0 && origin.x <= s.x1 && origin.y >= s.y0 && origin.y <= s.y1)
                    return new RaycastHit2D { collider = s.c, point = origin };
            return default;
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            // Only a circle resting at the origin is tested, with triggers skipped; Unity's
            // CircleCastAll sweeps the circle along the direction.
            foreach (Shape s in Scan(null))
            {
                float x = Math.Clamp(origin.x, s.x0, s.x1), y = Math.Clamp(origin.y, s.y0, s.y1);
                if (!s.c.isTrigger && (x - origin.x) * (x - origin.x) + (y - origin.y) * (y - origin.y) <= radius * radius)
                    hits.Add(new RaycastHit2D { collider = s.c, point = new Vector2(x, y) });
            }
            return hits.ToArray();
        }
    }
}
