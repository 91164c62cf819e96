/*
 * Component that shifts the target by delta from its position when played, then calls onComplete.
 */
using UnityEngine;

namespace UAnimation
{
    [AddComponentMenu("Tween/TweenMove")]
    public class TweenMove : TweenBase
    {
        public Vector3 delta;

        public override void Play()
        {
			Tween.Make(availableTarget).Duration(time).Ease(availableEaseFunc).IgnoreSystemTimeScale(ignoreTimeScale).Move(delta).Go(onComplete);
        }
    }
}
