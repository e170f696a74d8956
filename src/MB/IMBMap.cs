using System.Collections.Generic;
using UnityEngine;

namespace MB
{
    /// <summary>
    /// The battle map behind MBMap. The field is a grid of 10 x 14 cells (walls at x 0 and 10, y 1
    /// and 13) on the largest such rect of the screen, centred across and touching the top. Cells
    /// map to world units without rotation: world = origin + cell * cellWorldLen.
    /// </summary>
    static class IMBMap
    {
        const float WIDTH = 10, HEIGHT = 14;
        static Vector3 origin;

        public static Camera camera { get; private set; }
        public static GameObject Root { get; private set; }
        public static Transform RootTrans { get; private set; }
        public static GameObject EffectRoot { get; private set; }
        public static Transform EffectRootTrans { get; private set; }
        public static float cellLocalLen { get; private set; }
        public static float cellWorldLen { get; private set; }
        public static Rect gameScreenSize { get; private set; }
        public static float xMin { get { return gameScreenSize.xMin; } }
        public static float xMax { get { return gameScreenSize.xMax; } }
        public static float yMin { get { return gameScreenSize.yMin; } }
        public static float yMax { get { return gameScreenSize.yMax; } }

        public static void Init(Camera cam, GameObject root, GameObject effectRoot)
        {
            camera = cam;
            Root = root;
            RootTrans = root.transform;
            EffectRoot = effectRoot;
            EffectRootTrans = effectRoot.transform;
            float cell = Mathf.Min(Screen.width / WIDTH, Screen.height / HEIGHT);
            gameScreenSize = new Rect((Screen.width - cell * WIDTH) / 2, Screen.height - cell * HEIGHT, cell * WIDTH, cell * HEIGHT);
            origin = ScreenToWorld(new Vector3(xMin, yMin, 0));
            cellWorldLen = Vector3.Distance(ScreenToWorld(new Vector3(xMin + cell, yMin, 0)), origin);
            cellLocalLen = cellWorldLen / RootTrans.lossyScale.x;
        }

        public static bool HitTest(Vector3 screen)
        {
            return gameScreenSize.Contains(screen);
        }

        public static bool HitTestWorld(Vector3 pos)
        {
            Vector2 cell = WorldToCell(pos);
            return cell.x >= (float)MBGame.MAP.LEFT && cell.x <= (float)MBGame.MAP.RIGHT && cell.y >= (float)MBGame.MAP.DOWN && cell.y <= (float)MBGame.MAP.UP;
        }

        public static bool Contains(Rect big, Rect small)
        {
            return big.xMin <= small.xMin && big.yMin <= small.yMin && big.xMax >= small.xMax && big.yMax >= small.yMax;
        }

        public static Vector2 WorldToLocal(Vector3 world)
        {
            return RootTrans.InverseTransformPoint(world);
        }

        public static Vector3 LocalToWorld(Transform obj, Vector3 local)
        {
            return obj.TransformPoint(local);
        }

        public static float LocalToWorldLen(float fLocalLen)
        {
            return fLocalLen * cellWorldLen / cellLocalLen;
        }

        public static float WorldToLocalLen(float fLen)
        {
            return fLen * cellLocalLen / cellWorldLen;
        }

        public static Vector2 WorldToCell(Vector3 world)
        {
            return (world - origin) / cellWorldLen;
        }

        public static Vector3 CellToWorld(Vector2 cell)
        {
            return origin + new Vector3(cell.x, cell.y, 0) * cellWorldLen;
        }

        // The depth is the root's plane, so screen points land on the battle layer.
        public static Vector3 ScreenToWorld(Vector3 screen)
        {
            screen.z = RootTrans.position.z - camera.transform.position.z;
            return camera.ScreenToWorldPoint(screen);
        }

        public static Vector3 WorldToScreen(Vector3 world)
        {
            return camera.WorldToScreenPoint(world);
        }

        public static Vector2 ScreenToCell(Vector3 screen)
        {
            return WorldToCell(ScreenToWorld(screen));
        }

        public static Vector3 CellToScreen(Vector2 cell)
        {
            return WorldToScreen(CellToWorld(cell));
        }

        public static float GetPointToLineDistance(Vector3 inPos, Vector3 pos, Vector3 dir)
        {
            Vector3 offset = inPos - pos;
            Vector3 along = dir.normalized;
            return (offset - along * Vector3.Dot(offset, along)).magnitude;
        }

        /// <summary>
        /// The point where the ray linePos + dir * t (0 &lt;= t &lt;= distance) enters the circle.
        /// False when it starts inside, misses or is too short.
        /// </summary>
        public static bool GetLineCircleSolution(ref Vector2 solution, Vector2 linePos, Vector2 lineDir, Vector2 origin, float radius, float distance)
        {
            Vector2 dir = lineDir.normalized;
            Vector2 offset = linePos - origin;
            float b = Vector2.Dot(offset, dir);
            float c = offset.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            if (c < 0 || b >= 0 || disc < 0)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t > distance)
                return false;
            solution = linePos + dir * t;
            return true;
        }

        // Where two lines cross; false when they are parallel.
        public static bool GetLine2LineSolution(ref Vector2 solution, Vector2 linePos, Vector2 lineDir, Vector2 targetPos, Vector2 targetDir)
        {
            float cross = lineDir.x * targetDir.y - lineDir.y * targetDir.x;
            if (Mathf.Abs(cross) < 1e-6f)
                return false;
            Vector2 offset = targetPos - linePos;
            solution = linePos + lineDir * ((offset.x * targetDir.y - offset.y * targetDir.x) / cross);
            return true;
        }

        public static bool IsInRange(Vector3 posFrom, float radiusFrom, Vector3 posTo, float radiusTo)
        {
            return Vector2.Distance(posFrom, posTo) < radiusFrom + radiusTo;
        }

        /// <summary>
        /// Sweeps a circle along direction against a resting circle (a point when targetRadius is
        /// 0). Circles already overlapping are hit at distance 0. The normal points from the
        /// target to the moving centre and the point lies on the target's edge.
        /// </summary>
        public static void CircleCast(List<MyRaycastHit2D> list, Vector3 origin, float radius, Vector3 direction, float distance, Vector3 target, float targetRadius, Collider2D collider, Transform transform)
        {
            Vector2 centre = origin;
            if (!IsInRange(origin, radius, target, targetRadius) && !GetLineCircleSolution(ref centre, origin, direction, target, radius + targetRadius, distance))
                return;
            Vector2 normal = (centre - (Vector2)target).normalized;
            if (normal == Vector2.zero)
                normal = -((Vector2)direction).normalized;
            list.Add(new MyRaycastHit2D { collider = collider, transform = transform, point = (Vector2)target + normal * targetRadius, normal = normal, distance = Vector2.Distance(origin, centre) });
        }

        /// <summary>
        /// Sweeps a circle against a wall line. Walls are wound clockwise, so the inward normal is
        /// (dir.y, -dir.x). Contact is where the centre is radius away; a circle already in the
        /// wall is hit at distance 0. The point is the centre's foot on the line.
        /// </summary>
        public static bool Circle2LineCast(List<MyRaycastHit2D> list, Vector3 origin, float radius, Vector3 direction, float distance, Vector3 targetPos, Vector3 targetDir, Collider2D collider, Transform transform)
        {
            Vector2 normal = new Vector2(targetDir.y, -targetDir.x).normalized;
            Vector2 dir = ((Vector2)direction).normalized;
            Vector2 centre = origin;
            float gap = Vector2.Dot(centre - (Vector2)targetPos, normal) - radius;
            float t = 0;
            if (gap > 0)
            {
                float approach = -Vector2.Dot(dir, normal);
                if (approach <= 0 || gap / approach > distance)
                    return false;
                t = gap / approach;
                centre += dir * t;
            }
            Vector2 point = centre - normal * Vector2.Dot(centre - (Vector2)targetPos, normal);
            list.Add(new MyRaycastHit2D { collider = collider, transform = transform, point = point, normal = normal, distance = t });
            return true;
        }
    }
}
