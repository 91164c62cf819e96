/*
 * Base component for tweens set up in the inspector. Subclasses build a tween in Play from these
 * settings, aimed at another object or at their own.
 */
using System;
using UnityEngine;

namespace UAnimation
{
    public class TweenBase : MonoBehaviour
    {
        [Tooltip("动画持续时间")]
        public float time = 0.5f;

        [Tooltip("动画速度曲线")]
        public EaseFuncSelector ease = new EaseFuncSelector();

        [Tooltip("动画作用的目标物体，如果不设置，则默认为脚本绑定的物体")]
        public GameObject target;
        public bool ignoreTimeScale;
        public Action onComplete;

        public GameObject availableTarget
        {
            get
            {
                if (target == null) { return this.gameObject; }
                return target;
            }
        }

        /// <summary>
        /// Resolves the easing anew on every read, which for named methods repeats the reflection
        /// lookup.
        /// </summary>
        public Tween.EaseFunction availableEaseFunc
        {
            get
            {
                return ease.func;
            }
        }

        public virtual void Play()
        {

        }
    }
}
