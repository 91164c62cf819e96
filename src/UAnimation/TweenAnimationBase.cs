/*
 * Base asset holding the timing, easing and mode settings for a reusable animation. Subclasses
 * start a tween on a given object in Play.
 */
using System;
using UnityEngine;

namespace UAnimation
{
    [Obsolete]
    public class TweenAnimationBase : ScriptableObject
    {
        public float delay;
        [Range(0f, 10f)]
        public float duration = 1f;
        public EaseFuncSelector ease;
        public TweenMode tweenMode;
        public bool ignoreTimeScale;
        public Action onComplete;
        public virtual void Play(GameObject go)
        {

        }
    }
}
