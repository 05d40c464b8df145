// Stand-in for Unity's physics (Collider2D, BoxCollider2D, BoxCollider, Rigidbody) and the 2D trigger
// messages: plain replacement so the game's code runs without Unity. There is no simulation of
// forces; each fixed step, overlapping BoxCollider2D boxes send OnTriggerEnter2D / OnTriggerStay2D /
// OnTriggerExit2D to the behaviours of both objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A 2D collider; it takes part in the trigger step while active and enabled.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        void OnEnable() => TriggerWorld2D.Register(this);
        void OnDisable() => TriggerWorld2D.Unregister(this);
        void OnDestroy() => TriggerWorld2D.Unregister(this);

        /// <summary>The world-space box (centre, size), or false if this collider has no box.</summary>
        internal virtual bool WorldBox(out Vector2 centre, out Vector2 size)
        {
            centre = size = default;
            return false;
        }
    }

    /// <summary>Prefab fields: "offset" [x, y] and "size" [x, y], in the object's local units.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>Centre = position + offset * lossyScale; size * |lossyScale|. Rotation is ignored.</summary>
        internal override bool WorldBox(out Vector2 centre, out Vector2 worldSize)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            centre = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            worldSize = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
            return true;
        }
    }

    /// <summary>A 3D box collider; only its size is kept.</summary>
    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>A 3D rigidbody with no simulation: MovePosition moves the transform at once.</summary>
    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    /// <summary>
    /// The trigger step. Every pair of active, enabled colliders on different GameObjects whose boxes
    /// overlap gets OnTriggerEnter2D the first step, OnTriggerStay2D each later step, and
    /// OnTriggerExit2D when they stop overlapping or one of them is disabled or destroyed (at once,
    /// as Unity does). Each message goes to every behaviour on the collider's GameObject that declares
    /// it (public or private, with one Collider2D parameter), enabled or not, as in Unity.
    /// </summary>
    internal static class TriggerWorld2D
    {
        sealed class Contact
        {
            public Collider2D a, b;
        }

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<Collider2D> registered = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        static readonly List<Contact> contacts = new List<Contact>();
        static TriggerStepper stepper;

        internal static void Register(Collider2D c)
        {
            if (registered.Add(c)) colliders.Add(c);
            if (stepper == null)
            {
                var go = new GameObject("[Physics2D]");
                Object.DontDestroyOnLoad(go);
                stepper = go.AddComponent<TriggerStepper>();
            }
        }

        internal static void Unregister(Collider2D c)
        {
            if (registered.Remove(c)) colliders.RemoveAll(x => ReferenceEquals(x, c));
            List<Contact> ended = contacts.Where(k => ReferenceEquals(k.a, c) || ReferenceEquals(k.b, c)).ToList();
            foreach (Contact k in ended) contacts.Remove(k);
            foreach (Contact k in ended) Send(k, "OnTriggerExit2D");
        }

        static bool Live(Collider2D c) =>
            c != null && c.isActiveAndEnabled && registered.Contains(c);

        struct Box
        {
            public bool ok;
            public Vector2 centre, size;
            public Box(Collider2D c) { ok = c.WorldBox(out centre, out size); }
        }

        static bool Overlap(Box a, Box b) =>
            a.ok && b.ok && Math.Abs(a.centre.x - b.centre.x) * 2 < a.size.x + b.size.x && Math.Abs(a.centre.y - b.centre.y) * 2 < a.size.y + b.size.y;

        static Contact Find(Collider2D a, Collider2D b) =>
            contacts.FirstOrDefault(k => (ReferenceEquals(k.a, a) && ReferenceEquals(k.b, b)) || (ReferenceEquals(k.a, b) && ReferenceEquals(k.b, a)));

        internal static void Step()
        {
            foreach (Collider2D c in colliders.Where(c => c == null).ToArray()) Unregister(c);
            // Ended contacts first.
            foreach (Contact k in contacts.ToArray())
            {
                if (!contacts.Contains(k)) continue;
                if (Live(k.a) && Live(k.b) && Overlap(new Box(k.a), new Box(k.b))) continue;
                contacts.Remove(k);
                Send(k, "OnTriggerExit2D");
            }
            // Then new and continuing ones, with the boxes as they are at the start of this phase.
            // A message may disable a collider, so each pair is checked when it is reached.
            Collider2D[] all = colliders.Where(Live).ToArray();
            Box[] boxes = all.Select(c => new Box(c)).ToArray();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!Overlap(boxes[i], boxes[j]) || a.gameObject == b.gameObject || !Live(a) || !Live(b)) continue;
                    Contact k = Find(a, b);
                    if (k == null)
                    {
                        k = new Contact { a = a, b = b };
                        contacts.Add(k);
                        Send(k, "OnTriggerEnter2D");
                    }
                    else Send(k, "OnTriggerStay2D");
                }
        }

        static void Send(Contact k, string message)
        {
            Deliver(k.a, k.b, message);
            Deliver(k.b, k.a, message);
        }

        /// <summary>Sends message(other) to the behaviours on to's GameObject.</summary>
        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (ReferenceEquals(to, null) || to.gameObject == null) return;
            foreach (Behaviour b in to.gameObject.GetComponents<Behaviour>())
            {
                if (b == null) continue;
                MethodInfo m = Player.Message(b.GetType(), message, typeof(Collider2D));
                if (m == null) continue;
                try { m.Invoke(b, new object[] { other }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

    }

    /// <summary>The hidden, scene-independent object whose FixedUpdate runs the trigger step.</summary>
    internal class TriggerStepper : MonoBehaviour
    {
        void FixedUpdate() => TriggerWorld2D.Step();
    }
}
