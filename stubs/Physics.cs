// Stand-in for the game engine: box physics in x and y (z plays no part). Rigidbodies move by their
// velocity unless a solid box stops them; touching colliders get the trigger and collision messages.
// Written from the scripts' calls and ../shared/ENGINE.md, not from the engine maker's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { FreezePositionZ }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Stored but never read by Step, so no axis is frozen. Unity holds a constrained axis
        /// still.
        /// </summary>
        public RigidbodyConstraints constraints;
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        /// <summary>The box's centre and half size with its object at the given position.</summary>
        internal abstract (Vector2 centre, Vector2 half) Box(Vector3 at);
        internal (Vector2 centre, Vector2 half) Box() => Box(transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box is offset by center and sized by size alone, in world units. The transform's
        /// rotation and scale, which Unity applies to a box collider, play no part.
        /// </summary>
        internal override (Vector2 centre, Vector2 half) Box(Vector3 at) => (at + center, (Vector2)size / 2);
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() => touching = new HashSet<(int, int)>();

        private static List<Collider> Colliders() =>
            Engine.ActiveObjects().SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        private static (int, int) Key(Collider a, Collider b) =>
            a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());

        private static bool Overlap((Vector2 centre, Vector2 half) a, (Vector2 centre, Vector2 half) b) =>
            System.Math.Abs(a.centre.x - b.centre.x) < a.half.x + b.half.x - 1e-4f &&
            System.Math.Abs(a.centre.y - b.centre.y) < a.half.y + b.half.y - 1e-4f;

        private static bool Usable(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>One physics step: move the bodies, then send the messages of every touching pair.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            var contacts = new HashSet<(int, int)>();
            foreach (Rigidbody rb in Engine.ActiveObjects().SelectMany(go => go.components.OfType<Rigidbody>()).ToList())
            {
                // The body moves by its velocity alone, with no gravity, drag or mass, whereas a
                // Unity rigidbody falls under gravity by default.
                Vector2 delta = (Vector2)rb.velocity * Time.fixedDeltaTime;
                if (delta == Vector2.zero) continue;
                Vector3 from = rb.transform.position, to = from + (Vector3)delta;
                bool blocked = false;
                foreach (Collider own in colliders.Where(c => c.gameObject == rb.gameObject && !c.isTrigger))
                    foreach (Collider other in colliders.Where(c => c.gameObject != rb.gameObject && !c.isTrigger))
                        // A box that already overlaps may move out of it.
                        if (Overlap(own.Box(to), other.Box()) && !Overlap(own.Box(from), other.Box()))
                        {
                            blocked = true;
                            contacts.Add(Key(own, other));
                        }
                // A blocked body stays where it was for the whole step and keeps its velocity.
                // Unity would move it up to the contact and change its velocity.
                if (!blocked) rb.transform.position = to;
            }

            var now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (!Usable(a) || !Usable(b)) continue;
                    (int, int) key = Key(a, b);
                    if (!contacts.Contains(key) && !Overlap(a.Box(), b.Box())) continue;
                    now.Add(key);
                    bool enter = !touching.Contains(key);
                    if (a.isTrigger || b.isTrigger)
                        Send(a, b, b, a, enter, "OnTrigger");
                    else
                        Send(a, b, Hit(a, b), Hit(b, a), enter, "OnCollision");
                }
            touching = now;
        }

        /// <summary>
        /// Only Enter and Stay messages are sent. A pair that stops touching is dropped from
        /// touching with no OnTriggerExit or OnCollisionExit, unlike Unity.
        /// </summary>
        private static void Send(Collider a, Collider b, object toA, object toB, bool enter, string prefix)
        {
            if (enter)
            {
                Engine.SendToObject(a.gameObject, prefix + "Enter", toA);
                Engine.SendToObject(b.gameObject, prefix + "Enter", toB);
            }
            Engine.SendToObject(a.gameObject, prefix + "Stay", toA);
            Engine.SendToObject(b.gameObject, prefix + "Stay", toB);
        }

        /// <summary>What self is told of other: the contact is the point of other's box nearest to
        /// self's centre.</summary>
        private static Collision Hit(Collider self, Collider other)
        {
            (Vector2 centre, Vector2 half) box = other.Box();
            Vector3 p = self.transform.position;
            var point = new Vector3(Mathf.Clamp(p.x, box.centre.x - box.half.x, box.centre.x + box.half.x),
                Mathf.Clamp(p.y, box.centre.y - box.half.y, box.centre.y + box.half.y), p.z);
            return new Collision { gameObject = other.gameObject, collider = other, contacts = new[] { new ContactPoint { point = point } } };
        }

        /// <summary>The nearest enabled collider on a layer in the mask whose box the ray enters
        /// within maxDistance. A box that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector2 dir = ((Vector2)direction).normalized;
            if (dir == Vector2.zero) return false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                (Vector2 centre, Vector2 half) box = c.Box();
                if (Overlap(box, (origin, Vector2.zero))) continue;
                float enter = 0, exit = float.PositiveInfinity;
                bool missed = false;
                foreach ((float o, float d, float lo, float hi) in new[] {
                    (origin.x, dir.x, box.centre.x - box.half.x, box.centre.x + box.half.x),
                    (origin.y, dir.y, box.centre.y - box.half.y, box.centre.y + box.half.y) })
                {
                    if (System.Math.Abs(d) < 1e-6f)
                    {
                        missed |= o <= lo || o >= hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (missed || enter > exit || enter > maxDistance || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { collider = c, distance = enter, point = origin + (Vector3)(dir * enter) };
            }
            return best < float.PositiveInfinity;
        }
    }
}
