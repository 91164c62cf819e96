/*
 * Plays a list of animation assets together on one object and fires a single completion event
 * after the one that ends last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UAnimation
{
    [System.Serializable]
    public class TweenAnimationBunch
    {
        [SerializeField] private List<TweenAnimationBase> _animations = new List<TweenAnimationBase>();

        public UnityEvent onComplete;

        public void Play(GameObject go)
        {
            // Each end time is delay plus duration, and >= lets later entries win ties. Entries
            // (0.5,1) and (0,1.5) both end at 1.5, so the second gets the callback. That asset's
            // onComplete is replaced.
            TweenAnimationBase lastToEnd = null;
            float lastEnd = 0;
            for (int i = 0; i < _animations.Count; i++)
            {
                if (_animations[i].delay + _animations[i].duration >= lastEnd)
                {
                    lastEnd = _animations[i].delay + _animations[i].duration;
                    lastToEnd = _animations[i];
                }
            }
            if (lastToEnd != null && onComplete != null)
            {
                lastToEnd.onComplete = () => onComplete.Invoke();
            }

            for (int i = 0; i < _animations.Count; i++)
            {
                _animations[i].Play(go);

            }
        }
    }
}
