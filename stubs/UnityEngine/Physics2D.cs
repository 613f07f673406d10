// Stand-in for the Unity engine, which is not here: the least 2D physics that the scripts rely on
// (gravity, velocity, resting on solid ground, contact messages and circle queries).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic, Kinematic
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D(string name)
        {
            this.name = name;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public bool usedByEffector;
        /// <summary>
        /// Friction and bounciness are never read by this stub's Step, while Unity applies them to
        /// contacts.
        /// </summary>
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal virtual Vector2 Size => Vector2.zero;

        // The shape's box, scaled by the object's lossyScale
        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.TransformPoint(offset);
            Vector2 half = new Vector2(Mathf.Abs(Size.x * scale.x), Mathf.Abs(Size.y * scale.y)) * 0.5f;
            min = center - half;
            max = center + half;
        }

        // The body on its object or a parent
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null)
                    return body;
            }
            return null;
        }
    }

    // One-way: this physics stops a body only from above, on every solid collider
    public class PlatformEffector2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
    }

    public static class Physics2D
    {
        const float contactGap = 0.01f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Active<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Reaches(c, point, radius)).ToArray();
        }

        /// <summary>
        /// Unity tests each collider's true shape. This stub tests the point against the collider's
        /// unrotated box, so a circle collider counts as its bounding square.
        /// </summary>
        static bool Reaches(Collider2D c, Vector2 point, float radius)
        {
            c.Bounds(out Vector2 min, out Vector2 max);
            Vector2 nearest = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
            return Vector2.Distance(point, nearest) <= radius;
        }

        static List<T> Active<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        static bool Touch(Collider2D a, Collider2D b, float gap)
        {
            a.Bounds(out Vector2 aMin, out Vector2 aMax);
            b.Bounds(out Vector2 bMin, out Vector2 bMax);
            return aMin.x <= bMax.x + gap && aMax.x >= bMin.x - gap && aMin.y <= bMax.y + gap && aMax.y >= bMin.y - gap;
        }

        internal static void Step()
        {
            List<Collider2D> colliders = Active<Collider2D>();
            List<Collider2D> ground = colliders.Where(c => !c.isTrigger && c.Body() == null).ToList();
            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                    body.linearVelocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                Vector2 move = body.linearVelocity * Time.deltaTime;
                body.transform.position += (Vector3)move;
                // Unlike Unity, only a falling dynamic body is ever stopped, and only on top of
                // colliders without a body; sideways, rising and body-to-body moves pass through.
                if (body.bodyType != RigidbodyType2D.Dynamic || move.y > 0)
                    continue;
                // Comes to rest on top of ground it falls into
                foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (Collider2D solid in ground)
                    {
                        own.Bounds(out Vector2 min, out Vector2 max);
                        solid.Bounds(out Vector2 groundMin, out Vector2 groundMax);
                        if (min.x < groundMax.x && max.x > groundMin.x && min.y <= groundMax.y && max.y > groundMin.y
                            && min.y - move.y >= groundMax.y - contactGap)
                        {
                            body.transform.position += new Vector3(0, groundMax.y - min.y, 0);
                            body.linearVelocity.y = 0;
                        }
                    }
                }
            }

            // Pairs that start or stop touching; each collider's object hears of the other
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders)
            {
                foreach (Collider2D b in colliders)
                {
                    if (a != b && a.Body() != b.Body() && Touch(a, b, contactGap))
                        touching.Add((a, b));
                }
            }
            foreach (var (self, other) in touching.Except(contacts).ToList())
            {
                if (self.isTrigger || other.isTrigger)
                    Engine.Message(self.gameObject, "OnTriggerEnter2D", other);
                else
                    Engine.Message(self.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
            // Unity also sends OnCollisionExit2D and the Stay messages; this stub sends only
            // trigger exits and no Stay messages.
            foreach (var (self, other) in contacts.Except(touching).ToList())
            {
                if (self.isTrigger || other.isTrigger)
                    Engine.Message(self.gameObject, "OnTriggerExit2D", other);
            }
            contacts = touching;
        }
    }
}
