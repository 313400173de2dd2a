// Stand-in for the engine's (UnityEngine) 2D physics: box colliders, rigid bodies with gravity,
// a step that moves bodies and keeps them out of solid colliders, the collision messages, and
// raycasts. Shapes are taken as the axis-aligned boxes around them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual (Vector2 min, Vector2 max) Bounds() => (transform.position, transform.position);
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// There is no offset field, unlike Unity's BoxCollider2D, so the box is always centred on
        /// the transform.
        /// </summary>
        public Vector2 size = Vector2.one;

        /// <summary>On an object with a tiled sprite the collider takes the sprite's size.</summary>
        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector2 s = size;
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.drawMode == SpriteDrawMode.Tiled) s = sprite.size;
            float hx = Math.Abs(s.x) / 2, hy = Math.Abs(s.y) / 2;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var (x, y) in new[] { (hx, hy), (-hx, hy), (hx, -hy), (-hx, -hy) })
            {
                Vector3 p = transform.TransformPoint(new Vector3(x, y, 0));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            return (min, max);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Step never applies this, so bodies never turn, unlike Unity.
        /// </summary>
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        [NonSerialized] internal Vector2 impactVelocity;

        /// <summary>A force applied over one physics step.</summary>
        public void AddForce(Vector2 force) => velocity += force * (Engine.FrameTime / mass);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 0.01f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static Vector2 Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            new Vector2(Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            // Triggers take no part in pushing or contact tracking, and no OnTriggerEnter2D, Stay
            // or Exit message is sent, unlike Unity.
            List<Collider2D> solid = colliders.FindAll(c => !c.isTrigger);
            foreach (Rigidbody2D body in Engine.Live().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                body.velocity += gravity * (body.gravityScale * dt);
                body.impactVelocity = body.velocity;
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D own in solid.Where(c => c.gameObject == body.gameObject))
                    foreach (Collider2D other in solid.Where(c => c.gameObject != body.gameObject))
                        PushOut(body, own, other, dt);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < solid.Count; i++)
                for (int j = i + 1; j < solid.Count; j++)
                {
                    Collider2D a = solid[i], b = solid[j];
                    if (a.gameObject == b.gameObject || (Body(a) == null && Body(b) == null)) continue;
                    Vector2 o = Overlap(a.Bounds(), b.Bounds());
                    if (o.x > -Skin && o.y > -Skin && Math.Max(o.x, o.y) > Skin) now.Add((a, b));
                }
            foreach (var pair in now)
                Send(pair, contacts.Contains(pair) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var pair in contacts)
                if (!now.Contains(pair)) Send(pair, "OnCollisionExit2D");
            contacts = now;
        }

        static Rigidbody2D Body(Collider2D c) => c.GetComponent<Rigidbody2D>();
        static Vector2 VelocityOf(Collider2D c) => Body(c) != null ? Body(c).impactVelocity : Vector2.zero;

        /// <summary>
        /// Moves the body out along the side it came from this step, else the shallower side, and
        /// stops its speed into the other. Side by side, another body takes half of the push; on
        /// top, the moving body alone is pushed.
        /// </summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D other, float dt)
        {
            var a = own.Bounds();
            var b = other.Bounds();
            Vector2 o = Overlap(a, b);
            if (o.x <= 0 || o.y <= 0) return;
            Vector2 back = body.impactVelocity * dt;
            Vector2 before = Overlap((a.min - back, a.max - back), b);
            Vector2 centreA = (a.min + a.max) / 2 - back, centreB = (b.min + b.max) / 2;
            if ((before.x <= 0) != (before.y <= 0) ? before.x <= 0 : o.x < o.y)
            {
                float sign = centreA.x < centreB.x ? -1 : 1;
                Rigidbody2D pushed = Body(other);
                // The push is split in half whatever the masses, where Unity shares it by mass.
                if (pushed != null) pushed.transform.position -= new Vector3(sign * o.x / 2, 0, 0);
                body.transform.position += new Vector3(sign * (pushed != null ? o.x / 2 : o.x), 0, 0);
                if (body.velocity.x * sign < 0) body.velocity = new Vector2(0, body.velocity.y);
            }
            else
            {
                float sign = centreA.y < centreB.y ? -1 : 1;
                body.transform.position += new Vector3(0, sign * o.y, 0);
                // Only the speed into the surface is cut and sliding speed is kept, so there is
                // none of the friction that Unity's default material gives.
                if (body.velocity.y * sign < 0) body.velocity = new Vector2(body.velocity.x, 0);
            }
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Vector2 va = VelocityOf(pair.a), vb = VelocityOf(pair.b);
            if (!pair.a.destroyed) pair.a.gameObject.Message(message, new Collision2D { gameObject = pair.b.gameObject, relativeVelocity = vb - va });
            if (!pair.b.destroyed) pair.b.gameObject.Message(message, new Collision2D { gameObject = pair.a.gameObject, relativeVelocity = va - vb });
        }

        /// <summary>The nearest collider on the ray, triggers included; a zero direction tests the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = length > 0 ? direction / length : Vector2.zero;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.Bounds();
                float tMin = 0, tMax = length > 0 ? distance : 0;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref tMin, ref tMax) || !Slab(origin.y, dir.y, min.y, max.y, ref tMin, ref tMax)) continue;
                if (tMin < bestT)
                {
                    bestT = tMin;
                    // No normal or fraction is filled in, unlike Unity's hit.
                    best = new RaycastHit2D { collider = c, point = origin + dir * tMin, distance = tMin };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (d == 0) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        internal static void Reset() => contacts.Clear();
    }
}
