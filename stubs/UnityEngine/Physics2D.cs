// Stand-in for Unity's 2D physics: queries only. Raycast and OverlapCircleAll test the boxes of
// active BoxCollider2D (offset and size, scaled and turned with their transform). Nothing moves by
// itself: the host moves objects and sends the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collider2D carries no shape of its own, so the queries below see BoxCollider2D components
    /// alone and any other Collider2D is never hit. Rigidbody2D, DistanceJoint2D and Collision2D
    /// hold just the fields the scripts read.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 AxisX => transform.rotation * Vector3.right;
        internal Vector2 AxisY => transform.rotation * Vector3.up;
        internal Vector2 Half => new Vector2(Math.Abs(transform.lossyScale.x) * size.x / 2, Math.Abs(transform.lossyScale.y) * size.y / 2);

        internal Vector2 ToLocal(Vector2 direction) => new Vector2(Vector2.Dot(direction, AxisX), Vector2.Dot(direction, AxisY));

        public Bounds bounds
        {
            get
            {
                Vector2 half = Half, axisX = AxisX, axisY = AxisY;
                var extents = new Vector2(Math.Abs(axisX.x) * half.x + Math.Abs(axisY.x) * half.y, Math.Abs(axisX.y) * half.x + Math.Abs(axisY.y) * half.y);
                return new Bounds(Center, extents * 2);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// Unity's default ForceMode2D.Force queues the force for the next physics step, but here
        /// velocity changes at once by force / mass × fixedDeltaTime, so a force of (10, 0) on mass
        /// 2 adds (0.1, 0) straight away.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public class DistanceJoint2D : Component
    {
        public float distance = 1;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) => this.collider = collider;
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static IEnumerable<BoxCollider2D> Boxes(int layerMask) =>
            Host.Scene().Where(go => (layerMask & 1 << go.layer) != 0).SelectMany(go => go.components.OfType<BoxCollider2D>());

        /// <summary>The nearest box on the ray; a ray that starts inside a box hits it where it starts.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 unit = direction.normalized;
            RaycastHit2D nearest = default;
            foreach (BoxCollider2D box in Boxes(layerMask))
            {
                Vector2 start = box.ToLocal(origin - box.Center), step = box.ToLocal(unit), half = box.Half;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                Vector2 normal = -unit;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (Math.Abs(step[axis]) < 1e-7f)
                    {
                        if (Math.Abs(start[axis]) > half[axis]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float near = (-Math.Sign(step[axis]) * half[axis] - start[axis]) / step[axis];
                    float far = (Math.Sign(step[axis]) * half[axis] - start[axis]) / step[axis];
                    if (near > enter)
                    {
                        enter = near;
                        normal = (axis == 0 ? box.AxisX : box.AxisY) * -Math.Sign(step[axis]);
                    }
                    exit = Math.Min(exit, far);
                }
                if (enter > exit || exit < 0) continue;
                float hitDistance = Math.Max(enter, 0);
                if (hitDistance > distance || nearest && hitDistance >= nearest.distance) continue;
                nearest = new RaycastHit2D { collider = box, point = origin + unit * hitDistance, normal = enter < 0 ? -unit : normal, distance = hitDistance };
            }
            return nearest;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Boxes(layerMask).Where(box =>
            {
                Vector2 local = box.ToLocal(point - box.Center), half = box.Half;
                return new Vector2(Math.Max(Math.Abs(local.x) - half.x, 0), Math.Max(Math.Abs(local.y) - half.y, 0)).magnitude <= radius;
            }).ToArray<Collider2D>();
    }
}
