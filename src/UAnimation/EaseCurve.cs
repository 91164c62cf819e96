/*
 * Turns a named EaseCurve asset into an easing function for Tween. GetEaseFunc checks a static
 * name-keyed cache first and loads the asset through the replaceable loader only on a miss. It
 * returns a delegate bound to the cached asset's Ease method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace UAnimation
{
    [CreateAssetMenu(menuName = "EaseCurve")]
    public class EaseCurve : ScriptableObject
    {
        [SerializeField]
        public AnimationCurve curve = new AnimationCurve();

        public float Ease(float t)
        {
            return curve.Evaluate(t);
        }
    }

    public static class CustomEase
    {
        /// <summary>
        /// Defaults to loading from Resources; any replacement has to return null for a missing
        /// name so the fallback branch below is taken.
        /// </summary>
        public static Func<string, EaseCurve> loader = UnityEngine.Resources.Load<EaseCurve>;

        private static Dictionary<string, EaseCurve> _curveMap = new Dictionary<string, EaseCurve>();

        public static Tween.EaseFunction GetEaseFunc(string name)
        {
            if (!_curveMap.ContainsKey(name))
            {
                EaseCurve ease = loader(name);
                if (ease != null)
                {
                    _curveMap.Add(name, ease);
                }
                else
                {
                    Debug.LogErrorFormat("Can not find a curve named: {0} at path:{1} ", name, name + ".asset");
                    // A failed name is not cached, so every later request for it tries the loader
                    // again and logs again.
                    return new Tween.EaseFunction(Tween.EaseFunc.EaseLinear);
                }
            }
            return new Tween.EaseFunction((_curveMap[name]).Ease);
        }
    }
}
