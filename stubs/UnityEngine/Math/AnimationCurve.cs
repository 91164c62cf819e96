// Stand-in for UnityEngine (Unity's engine, not available here): WrapMode, Keyframe, AnimationCurve.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode also has Default, Once and Clamp; this stub defines only these three
    /// values.
    /// </summary>
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// The weights are stored but never read. This Keyframe has no inWeight, outWeight or
        /// weightedMode properties, unlike Unity's, and Evaluate always uses unweighted Hermite
        /// tangents.
        /// </summary>
        private float m_Time, m_Value, m_InTangent, m_OutTangent, m_InWeight, m_OutWeight;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value, inTangent, outTangent, 1f / 3f, 1f / 3f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; m_InWeight = inWeight; m_OutWeight = outWeight;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    /// <summary>
    /// Unlike Unity's AnimationCurve, this stub has no length, AddKey, MoveKey or SmoothTangents
    /// members, so keys change only by assigning the whole array.
    /// </summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set => m_Keys = value == null ? new List<Keyframe>() : value.OrderBy(k => k.time).ToList();
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time;
            if (time < t0) time = Wrap(preWrapMode, time, t0, t1);
            else if (time > t1) time = Wrap(postWrapMode, time, t0, t1);
            if (time <= t0) return m_Keys[0].value;
            if (time >= t1) return m_Keys[n - 1].value;
            int lo = 0, hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time) lo = mid; else hi = mid;
            }
            return Hermite(m_Keys[lo], m_Keys[hi], time);
        }

        private static float Wrap(WrapMode mode, float time, float t0, float t1)
        {
            float len = t1 - t0;
            if (len <= 0f) return time;
            if (mode == WrapMode.Loop) return t0 + Mathf.Repeat(time - t0, len);
            if (mode == WrapMode.PingPong) return t0 + Mathf.PingPong(time - t0, len);
            return time;
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k0.value;
            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1)) return k0.value;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            return preWrapMode == other.preWrapMode && postWrapMode == other.postWrapMode && m_Keys.SequenceEqual(other.m_Keys);
        }
        public override int GetHashCode()
        {
            int h = m_Keys.Count;
            foreach (Keyframe k in m_Keys) h = h * 31 + k.GetHashCode();
            return h;
        }
    }
}
