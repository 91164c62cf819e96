/*
 * Serializable spline control point holding a position and two vectors, leftTargent and
 * rightTargent.
 */
using System;
using UnityEngine;
namespace SelleNix.Spline
{
    [Serializable]
    public struct BezierNode
    {
        public Vector3 position;
        public Vector3 leftTargent;
        public Vector3 rightTargent;
    }
}
