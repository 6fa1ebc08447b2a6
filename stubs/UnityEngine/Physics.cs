// Stand-in for the Unity engine: axis-aligned box colliders, triggers, casts and the character controller.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box of the given size, centred at center from the object's position, along the world axes.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }

        /// <summary>Moves by motion, but not down into a solid collider that was below.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            float bottom = bounds.min.y;
            transform.position = start + motion;
            foreach (Collider other in Engine.Live<Collider>().Where(c => c != this && !c.isTrigger))
            {
                Bounds b = bounds, o = other.bounds;
                bool above = b.min.x < o.max.x && o.min.x < b.max.x && b.min.z < o.max.z && o.min.z < b.max.z;
                if (above && bottom >= o.max.y - 1e-4f && b.min.y < o.max.y)
                    transform.position += new Vector3(0, o.max.y - b.min.y, 0);
            }
            velocity = (transform.position - start) / Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            var box = new Bounds(center, halfExtents * 2);
            return Engine.Live<Collider>().Where(c => c.bounds.Intersects(box)).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            SphereCast(origin, 0, direction, out hitInfo, maxDistance);

        /// <summary>The sphere is swept as a box of its radius; a collider it starts inside, or off the mask's layers, is left out.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Engine.Live<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Bounds b = c.bounds;
                b.extents += new Vector3(radius, radius, radius);
                if (b.Contains(origin)) continue;
                float distance = b.IntersectRay(origin, direction.normalized);
                if (distance >= 0 && distance <= hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Each enabled trigger against each other enabled collider: enter, stay (every frame) and exit to both objects.</summary>
        internal static void Step()
        {
            var now = new HashSet<(Collider, Collider)>();
            List<Collider> all = Engine.Live<Collider>().ToList();
            foreach (Collider a in all.Where(c => c.isTrigger))
                foreach (Collider b in all)
                    if (b != a && !now.Contains((b, a)) && a.bounds.Intersects(b.bounds))
                        now.Add((a, b));
            foreach (var pair in now)
            {
                if (!touching.Contains(pair)) Send(pair, "OnTriggerEnter");
                Send(pair, "OnTriggerStay");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)))
                Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.SendMessage(message, pair.b);
            pair.b.gameObject.SendMessage(message, pair.a);
        }
    }
}
