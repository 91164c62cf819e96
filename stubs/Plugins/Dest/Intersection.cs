// Stand-in for the Dest.Math geometry library (a plugin, not available here): Ray2, Segment2 and the
// ray-segment intersection that LightPoint calls, computed for real.
using UnityEngine;

namespace Dest.Math
{
    public struct Ray2
    {
        public Vector2 Center;
        public Vector2 Direction;
        public Ray2(Vector2 center, Vector2 direction) { Center = center; Direction = direction.normalized; }
    }

    public struct Segment2
    {
        public Vector2 P0;
        public Vector2 P1;
        public Segment2(ref Vector2 p0, ref Vector2 p1) { P0 = p0; P1 = p1; }
    }

    public struct Ray2Segment2Intr
    {
        public Vector2 Point0;
    }

    public static class Intersection
    {
        const float Epsilon = 1e-5f;

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        /// <summary>Where the ray first meets the segment (the overlap's nearest point when they are collinear), or none.</summary>
        public static bool FindRay2Segment2(ref Ray2 ray, ref Segment2 segment, out Ray2Segment2Intr info)
        {
            info = new Ray2Segment2Intr();
            Vector2 d = segment.P1 - segment.P0, w = segment.P0 - ray.Center;
            float denom = Cross(ray.Direction, d);
            if (Mathf.Abs(denom) > Epsilon)
            {
                float t = Cross(w, d) / denom, s = Cross(w, ray.Direction) / denom;
                if (t < -Epsilon || s < -Epsilon || s > 1 + Epsilon) return false;
                info.Point0 = ray.Center + ray.Direction * t;
                return true;
            }
            if (Mathf.Abs(Cross(w, ray.Direction)) > Epsilon) return false;
            float t0 = Vector2.Dot(segment.P0 - ray.Center, ray.Direction), t1 = Vector2.Dot(segment.P1 - ray.Center, ray.Direction);
            if (Mathf.Max(t0, t1) < -Epsilon) return false;
            info.Point0 = ray.Center + ray.Direction * Mathf.Max(Mathf.Min(t0, t1), 0);
            return true;
        }
    }
}
