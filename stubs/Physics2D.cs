// Stand-in for Unity's 2D physics queries: axis-aligned BoxCollider2Ds on active objects, filtered
// by layer mask. A ray that starts inside a collider does not hit it, and touching edges do not
// overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal abstract Vector2 extent { get; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 extent => size;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        static IEnumerable<(Collider2D collider, Vector2 min, Vector2 max)> Colliders(int layerMask) =>
            Engine.Objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                  .SelectMany(o => o.components.OfType<Collider2D>())
                  .Select(c =>
                  {
                      // Box bounds here come from the transform position and size alone; unlike
                      // Unity's BoxCollider2D, no offset, scale or rotation changes them.
                      Vector2 centre = c.transform.position, half = c.extent * 0.5f;
                      return (c, new Vector2(centre.x - half.x, centre.y - half.y), new Vector2(centre.x + half.x, centre.y + half.y));
                  });

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            float length = direction.magnitude;
            if (length == 0) return hit;
            float[] o = { origin.x, origin.y }, d = { direction.x / length, direction.y / length };
            foreach (var (collider, min, max) in Colliders(layerMask))
            {
                float[] lo = { min.x, min.y }, hi = { max.x, max.y };
                // Unlike Unity with its default queriesStartInColliders setting, which reports
                // such a box as a hit at distance zero, this stub skips any box that holds the
                // ray's origin.
                if (lo[0] < o[0] && o[0] < hi[0] && lo[1] < o[1] && o[1] < hi[1]) continue;
                float enter = 0, exit = distance;
                for (int axis = 0; axis < 2 && enter <= exit; axis++)
                {
                    if (d[axis] == 0)
                    {
                        if (o[axis] <= lo[axis] || o[axis] >= hi[axis]) exit = -1;
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter < hit.distance)
                    hit = new RaycastHit2D { transform = collider.transform, collider = collider, distance = enter };
            }
            return hit;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Nearest(point, Colliders(layerMask).Where(c =>
            {
                float dx = point.x - Math.Clamp(point.x, c.min.x, c.max.x), dy = point.y - Math.Clamp(point.y, c.min.y, c.max.y);
                return dx * dx + dy * dy < radius * radius;
            }));

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            float left = Math.Min(pointA.x, pointB.x), right = Math.Max(pointA.x, pointB.x);
            float bottom = Math.Min(pointA.y, pointB.y), top = Math.Max(pointA.y, pointB.y);
            return Nearest(new Vector2((left + right) / 2, (bottom + top) / 2), Colliders(layerMask).Where(c =>
                c.min.x < right && c.max.x > left && c.min.y < top && c.max.y > bottom));
        }

        static Collider2D Nearest(Vector2 point, IEnumerable<(Collider2D collider, Vector2 min, Vector2 max)> found) =>
            found.OrderBy(c => ((Vector2)c.collider.transform.position - point).magnitude).Select(c => c.collider).FirstOrDefault();
    }
}
