// A stand-in for the Unity engine, written for this project (not Unity's code).
// Rigidbodies and box colliders in the XY plane: bodies move by their velocity, solid boxes push
// moving bodies out, and trigger and collision messages follow the contacts frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Impulse is defined here. Unity's ForceMode also has Force, Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Impulse = 1
    }

    /// <summary>
    /// Only the position freezes are defined here. Unity also has rotation freezes and combined
    /// values such as FreezePosition and FreezeAll.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8
    }

    // Mass 1. Kinematic bodies are not moved by physics and take no impulses.
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // An impulse: with mass 1 it adds force to the velocity.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
            {
                velocity += force;
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            Rigidbody body = (Rigidbody)source;
            isKinematic = body.isKinematic;
            constraints = body.constraints;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            Collider collider = (Collider)source;
            enabled = collider.enabled;
            isTrigger = collider.isTrigger;
        }
    }

    // The world box is centred on position + center × localScale, with size × |localScale|.
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            BoxCollider box = (BoxCollider)source;
            center = box.center;
            size = box.size;
        }

        /// <summary>
        /// The box ignores the transform's rotation and z, so it stays axis-aligned in the XY
        /// plane. In Unity a BoxCollider turns with its transform and has depth along z.
        /// </summary>
        internal void Box(out float cx, out float cy, out float hx, out float hy)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.localScale;
            cx = p.x + center.x * s.x;
            cy = p.y + center.y * s.y;
            hx = Math.Abs(size.x * s.x) / 2f;
            hy = Math.Abs(size.y * s.y) / 2f;
        }
    }

    // What a collision message receives about the other side of the contact.
    public sealed class Collision
    {
        internal Collision(Collider other, Vector3 impulse)
        {
            collider = other;
            this.impulse = impulse;
        }

        public Collider collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        // The velocity taken from the pushed body (mass 1), pointing from the obstacle toward it.
        public Vector3 impulse { get; }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, float distance)
        {
            this.collider = collider;
            this.distance = distance;
        }

        public Collider collider { get; }

        /// <summary>
        /// This is internal here, while Unity's RaycastHit.distance is public, alongside members
        /// such as point and normal that this stub does not have.
        /// </summary>
        internal float distance { get; }
    }

    public static class Physics
    {
        // Every enabled collider on an active object whose box the segment crosses (z ignored),
        // nearest first, except boxes that contain the origin.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d.x == 0f && d.y == 0f)
            {
                return hits.ToArray();
            }
            foreach (BoxCollider box in PhysicsWorld.Colliders())
            {
                box.Box(out float cx, out float cy, out float hx, out float hy);
                if (Math.Abs(origin.x - cx) < hx && Math.Abs(origin.y - cy) < hy)
                {
                    continue;
                }
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, cx - hx, cx + hx, ref near, ref far)
                    || !Slab(origin.y, d.y, cy - hy, cy + hy, ref near, ref far))
                {
                    continue;
                }
                if (near >= 0f && near <= maxDistance && near <= far)
                {
                    hits.Add(new RaycastHit(box, near));
                }
            }
            // Unity's RaycastAll returns its hits in no guaranteed order. Here they are always
            // sorted nearest first.
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits.ToArray();
        }

        private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return true;
        }
    }

    // The physics step and the contact bookkeeping behind the trigger and collision messages.
    internal static class PhysicsWorld
    {
        // Solid boxes closer than this still touch; trigger boxes must overlap by more than Overlap.
        private const float Touch = 0.01f;
        private const float Overlap = 1e-4f;

        private sealed class Contact
        {
            public (int, int, bool) key;
            public Collider a;
            public Collider b;
            public Rigidbody bodyA;
            public Rigidbody bodyB;
            public bool trigger;
            public Vector3 impulse;
        }

        private static Dictionary<(int, int, bool), Contact> previous = new Dictionary<(int, int, bool), Contact>();
        private static Dictionary<(int, int, bool), Contact> current = new Dictionary<(int, int, bool), Contact>();
        private static List<Contact> detected = new List<Contact>();

        internal static void Clear()
        {
            previous.Clear();
            current.Clear();
            detected.Clear();
        }

        internal static List<BoxCollider> Colliders()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in Engine.scene)
            {
                if (!go.IsLive)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider box && box.enabled)
                    {
                        list.Add(box);
                    }
                }
            }
            return list;
        }

        // The body a collider moves with: its own object's, else the nearest ancestor's.
        private static Rigidbody BodyOf(Collider collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parentTransform)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is Rigidbody body)
                    {
                        return body;
                    }
                }
            }
            return null;
        }

        internal static void Simulate()
        {
            float dt = Engine.FrameTime;
            foreach (GameObject go in Engine.scene)
            {
                if (!go.IsLive)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    // No gravity is added here: a body moves only by the velocity set on it. In
                    // Unity a non-kinematic Rigidbody with useGravity on, which is the default,
                    // also falls under Physics.gravity.
                    if (c is Rigidbody body && !body.isKinematic)
                    {
                        Vector3 v = body.velocity;
                        RigidbodyConstraints frozen = body.constraints;
                        v.x = (frozen & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x;
                        v.y = (frozen & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y;
                        v.z = (frozen & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z;
                        body.transform.position += v * dt;
                    }
                }
            }

            // Boxes are worked out once a frame, a body's boxes again whenever it is pushed. Boxes
            // without a body are sorted by their left edge, so each body only meets those near it.
            List<Shape> moving = new List<Shape>();
            List<Shape> still = new List<Shape>();
            float widest = 0f;
            foreach (BoxCollider box in Colliders())
            {
                Shape shape = new Shape { box = box, body = BodyOf(box) };
                shape.Measure();
                if ((object)shape.body != null)
                {
                    moving.Add(shape);
                }
                else
                {
                    still.Add(shape);
                    widest = Math.Max(widest, 2f * shape.hx);
                }
            }
            still.Sort((p, q) => (p.cx - p.hx).CompareTo(q.cx - q.hx));
            float[] lefts = still.ConvertAll(shape => shape.cx - shape.hx).ToArray();

            current = new Dictionary<(int, int, bool), Contact>();
            detected = new List<Contact>();
            for (int i = 0; i < moving.Count; i++)
            {
                Shape a = moving[i];
                for (int j = i + 1; j < moving.Count; j++)
                {
                    Check(a, moving[j], moving);
                }
                float from = a.cx - a.hx - widest - 1f;
                float to = a.cx + a.hx + 1f;
                int k = Array.BinarySearch(lefts, from);
                for (k = k < 0 ? ~k : k; k < still.Count && lefts[k] <= to; k++)
                {
                    Check(a, still[k], moving);
                }
            }
        }

        private sealed class Shape
        {
            public BoxCollider box;
            public Rigidbody body;
            public float cx, cy, hx, hy;

            public void Measure()
            {
                box.Box(out cx, out cy, out hx, out hy);
            }
        }

        private static bool Moving(Rigidbody body)
        {
            return body.velocity.sqrMagnitude > 1e-8f;
        }

        private static void Check(Shape a, Shape b, List<Shape> moving)
        {
            float dx = b.cx - a.cx;
            float dy = b.cy - a.cy;
            float penX = a.hx + b.hx - Math.Abs(dx);
            float penY = a.hy + b.hy - Math.Abs(dy);
            if (penX <= -Touch || penY <= -Touch || ReferenceEquals(a.body, b.body))
            {
                return;
            }

            if (a.box.isTrigger || b.box.isTrigger)
            {
                if (penX > Overlap && penY > Overlap)
                {
                    Add(a, b, true, Vector3.zero);
                }
                return;
            }

            bool dynamicA = (object)a.body != null && !a.body.isKinematic;
            bool dynamicB = (object)b.body != null && !b.body.isKinematic;
            // One body at least must be dynamic, and the boxes must touch along a face, not at a corner.
            if ((!dynamicA && !dynamicB) || Math.Max(penX, penY) <= Touch)
            {
                return;
            }

            // A becomes the body that is pushed: the dynamic one, or the moving one of two.
            if (!dynamicA || (dynamicB && Moving(b.body) && !Moving(a.body)))
            {
                (a, b) = (b, a);
                (dynamicA, dynamicB) = (dynamicB, dynamicA);
                dx = -dx;
                dy = -dy;
            }
            Rigidbody bodyA = a.body;
            Rigidbody bodyB = b.body;
            bool split = dynamicB && Moving(bodyA) == Moving(bodyB);

            // n points from the obstacle B toward A, along the axis of shallower penetration.
            bool alongX = penX < penY;
            Vector3 n = alongX ? new Vector3(dx > 0f ? -1f : 1f, 0f, 0f) : new Vector3(0f, dy > 0f ? -1f : 1f, 0f);
            float depth = alongX ? penX : penY;
            if (depth > 0f)
            {
                bodyA.transform.position += n * (split ? depth / 2f : depth);
                if (split)
                {
                    bodyB.transform.position -= n * (depth / 2f);
                }
                foreach (Shape shape in moving)
                {
                    if (ReferenceEquals(shape.body, bodyA) || (split && ReferenceEquals(shape.body, bodyB)))
                    {
                        shape.Measure();
                    }
                }
            }

            Vector3 otherVelocity = split ? bodyB.velocity : Vector3.zero;
            float approach = Vector3.Dot(bodyA.velocity - otherVelocity, n);
            Vector3 impulse = Vector3.zero;
            if (approach < 0f)
            {
                impulse = n * -approach;
                StopInto(bodyA, n);
                if (split)
                {
                    StopInto(bodyB, -n);
                }
            }
            Add(a, b, false, impulse);
        }

        // Removes the part of the body's velocity that points against n (into the obstacle).
        private static void StopInto(Rigidbody body, Vector3 n)
        {
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0f)
            {
                body.velocity -= n * into;
            }
        }

        private static void Add(Shape a, Shape b, bool trigger, Vector3 impulse)
        {
            Contact contact = new Contact
            {
                key = a.box.id < b.box.id ? (a.box.id, b.box.id, trigger) : (b.box.id, a.box.id, trigger),
                a = a.box,
                b = b.box,
                bodyA = a.body,
                bodyB = b.body,
                trigger = trigger,
                impulse = impulse
            };
            current[contact.key] = contact;
            detected.Add(contact);
        }

        // Exit for contacts that ended, then Enter (new ones) and Stay (all current), to both sides.
        internal static void SendMessages()
        {
            foreach (Contact ended in previous.Values)
            {
                if (!current.ContainsKey(ended.key))
                {
                    Notify(ended, "Exit", Vector3.zero);
                }
            }
            foreach (Contact contact in detected)
            {
                if (!previous.ContainsKey(contact.key))
                {
                    Notify(contact, "Enter", contact.impulse);
                }
                Notify(contact, "Stay", contact.impulse);
            }
            previous = current;
        }

        private static void Notify(Contact c, string phase, Vector3 impulse)
        {
            if (c.trigger)
            {
                Engine.SendToObject(c.a.gameObject, "OnTrigger" + phase, c.b);
                Engine.SendToObject(c.b.gameObject, "OnTrigger" + phase, c.a);
            }
            else
            {
                Engine.SendToObject(c.a.gameObject, "OnCollision" + phase, new Collision(c.b, impulse));
                Engine.SendToObject(c.b.gameObject, "OnCollision" + phase, new Collision(c.a, impulse));
            }
        }
    }

    // Layer numbers by name: "Default" is 0, other names get 1, 2, ... in the order first asked for.
    public static class LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default" };

        /// <summary>
        /// A name not seen before gets the next free number here, with no limit of 32 layers. Unity
        /// returns -1 for a name that no layer has, and its built-in layers are not numbered in
        /// order of first request.
        /// </summary>
        public static int NameToLayer(string name)
        {
            int value = names.IndexOf(name);
            if (value < 0)
            {
                names.Add(name);
                value = names.Count - 1;
            }
            return value;
        }

        internal static void Clear()
        {
            names.Clear();
            names.Add("Default");
        }
    }
}
