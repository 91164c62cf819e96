/*
 * Plain data for splines: a point with its tangent, a full frame with normal and binormal, the
 * plane a spline lies in, and whether it is open or closed.
 */
using UnityEngine;
namespace Dest.Math
{
    public struct CurveFrame
    {
        public Vector3 Position;
        public Vector3 Tangent;
        public Vector3 Normal;
        public Vector3 Binormal;
    }

    public struct PositionTangent
    {
        public Vector3 Position;
        public Vector3 Tangent;
    }

    public enum SplinePlaneTypes
    {
        XZ,
        XY,
        YZ,
    }

    public enum SplineTypes
    {
        Open,
        Closed,
    }
}
