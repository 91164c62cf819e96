/*
 * Fades a CanvasGroup's alpha, adding a CanvasGroup to the object when none exists.
 */
using UnityEngine;

namespace UAnimation
{
    public class GroupFadeTo : IAction
    {
        private float _from = 1f;
        private float _to;
        private CanvasGroup _group;

        public CanvasGroup group
        {
            get
            {
                if (_group == null)
                {
                    _group = tween.GetComponent<CanvasGroup>();
                    if (_group == null)
                    {
                        _group = this.tween.gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return _group;
            }
        }

        /// <summary>
        /// Sets the group's alpha at once, before the tween starts. The action must already be
        /// bound to a tween, because the group property reads it.
        /// </summary>
        public GroupFadeTo From(float from)
        {
            group.alpha = from;
            _from = from;
            return this;
        }

        public GroupFadeTo To(float to)
        {
            _to = to;
            return this;
        }

        /// <summary>
        /// Nothing is captured at start, so without From the fade begins at 1, not at the current
        /// alpha.
        /// </summary>
        internal override void Go()
        {
        }

        internal override void Update(float t)
        {
            group.alpha = _from + (_to - _from) * t;
        }
    }
}
