// Stand-in for Unity's 2D physics: circle colliders only, layer masks, OverlapCircleAll, Raycast,
// Rigidbody2D forces with a linear drag (mass 1, no gravity) and trigger enter/exit messages.
// There is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> overlaps = new();

        private static List<Collider2D> Colliders(int layerMask) =>
            Host.objects.SelectMany(o => o.components.OfType<Collider2D>())
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        private static bool Overlap(Collider2D c, Vector2 point, float radius) =>
            (c.center - point).magnitude <= radius + c.Radius;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Overlap(c, point, radius)).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var nearest = new RaycastHit2D();
            var nearestDistance = float.MaxValue;
            foreach (var c in Colliders(layerMask))
            {
                var m = origin - c.center;
                var b = m.x * d.x + m.y * d.y;
                var inside = m.x * m.x + m.y * m.y - c.Radius * c.Radius;
                var discriminant = b * b - inside;
                if (inside > 0 && (b > 0 || discriminant < 0)) continue;
                var t = inside <= 0 ? 0 : -b - Mathf.Sqrt(discriminant);
                if (t <= distance && t < nearestDistance)
                {
                    nearestDistance = t;
                    nearest = new RaycastHit2D { collider = c };
                }
            }
            return nearest;
        }

        internal static void Step(float dt)
        {
            foreach (var body in Host.objects.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                body.velocity = (body.velocity + body.force * dt) * (1 / (1 + body.drag * dt));
                body.force = new Vector2(0, 0);
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            var all = Colliders(~0);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && Overlap(a, b.center, b.Radius))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Except(overlaps).ToList()) Message("OnTriggerEnter2D", a, b);
            foreach (var (a, b) in overlaps.Except(now).ToList()) Message("OnTriggerExit2D", a, b);
            overlaps = now;
        }

        private static void Message(string message, Collider2D a, Collider2D b)
        {
            Host.SendTo(a.gameObject, message, b);
            Host.SendTo(b.gameObject, message, a);
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> named = new();

        public static int NameToLayer(string layerName)
        {
            if (layerName == "Default") return 0;
            if (!named.Contains(layerName)) named.Add(layerName);
            // Layers are numbered from 8 in the order names are first asked for, and any new name
            // gets one. Unity returns the index set in the project's layer settings, and -1 for a
            // name that is not defined.
            return named.IndexOf(layerName) + 8;
        }

        public static int GetMask(params string[] layerNames) =>
            layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Only a Rigidbody2D on the same GameObject counts; in Unity, a collider also attaches to
        /// a Rigidbody2D on a parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        internal Vector2 center => transform.position;
        internal virtual float Radius => 0;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        internal Vector2 force;
        public void AddForce(Vector2 force) => this.force += force;
    }
}
