// Stand-in for Unity's 3D ray casts and frustum tests over the scene's colliders' bounds (engine not available here).
using System;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// The ray is tested against each collider's axis-aligned bounds box, not its real shape as
        /// in Unity, so a sphere or mesh collider is hit at its box's face and gets that face's
        /// axis normal.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                float dist;
                Vector3 normal;
                if (c.gameObject.layer != 2 && HitBox(ray, c.bounds, out dist, out normal) && dist < best)
                {
                    best = dist;
                    hitInfo = new RaycastHit { collider = c, distance = dist, normal = normal, point = ray.GetPoint(dist) };
                }
            }
            return hitInfo.collider != null;
        }

        static bool HitBox(Ray ray, Bounds b, out float dist, out Vector3 normal)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            dist = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f)
                return false;
            float[] n = new float[3];
            n[axis] = -Math.Sign(d[axis]);
            normal = new Vector3(n[0], n[1], n[2]);
            dist = near;
            return true;
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var p = new Vector3[8];
            for (int i = 0; i < 8; i++)
                p[i] = camera.ViewportToWorldPoint(new Vector3(i & 1, (i >> 1) & 1, (i & 4) == 0 ? camera.nearClipPlane : camera.farClipPlane));
            Vector3 mid = (p[0] + p[7]) * 0.5f;
            int[,] faces = { { 0, 2, 4 }, { 1, 3, 5 }, { 0, 1, 4 }, { 2, 3, 6 }, { 0, 1, 2 }, { 4, 5, 6 } };
            var planes = new Plane[6];
            for (int f = 0; f < 6; f++)
            {
                Vector3 a = p[faces[f, 0]], u = p[faces[f, 1]] - a, v = p[faces[f, 2]] - a;
                Vector3 n = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x).normalized;
                if (Vector3.Dot(n, mid - a) < 0f)
                    n = -n;
                planes[f] = new Plane(n, -Vector3.Dot(n, a));
            }
            return planes;
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane pl in planes)
            {
                Vector3 e = bounds.extents, n = pl.normal;
                Vector3 corner = bounds.center + new Vector3(n.x >= 0f ? e.x : -e.x, n.y >= 0f ? e.y : -e.y, n.z >= 0f ? e.z : -e.z);
                if (pl.GetDistanceToPoint(corner) < 0f)
                    return false;
            }
            return true;
        }
    }
}
