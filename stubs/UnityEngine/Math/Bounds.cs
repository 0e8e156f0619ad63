// Stand-in for UnityEngine's Bounds: an axis-aligned box (center and extents) with a ray test.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center => m_Center;

        public Vector3 extents => m_Extents;

        public Vector3 size => m_Extents * 2f;

        public Vector3 min => m_Center - m_Extents;

        public Vector3 max => m_Center + m_Extents;

        // Slab test; distance is where the ray enters the box (0 when it starts inside).
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            Vector3 lo = min;
            Vector3 hi = max;
            double tNear = double.NegativeInfinity;
            double tFar = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                double t1 = (lo[i] - o[i]) / (double)d[i];
                double t2 = (hi[i] - o[i]) / (double)d[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
            }
            if (tNear > tFar || tFar < 0.0)
            {
                distance = 0f;
                return false;
            }
            distance = (float)Math.Max(tNear, 0.0);
            return true;
        }
    }
}
