/*
 * Shifts a GameObject by a fixed delta over time, using the inherited duration, delay, time-scale
 * flag, easing and completion callback.
 */
using UnityEngine;

namespace UAnimation {
    [CreateAssetMenu(menuName = "Animations/MoveBy")]
    public class TweenMoveByAnimation : TweenAnimationBase {
        public Vector3 delta;

        public override void Play(GameObject go) {
            Tween.Make(go)
                .Duration(duration)
                .Delay(delay)
                .IgnoreSystemTimeScale(ignoreTimeScale)
                .Ease(ease.func)
                .Move(delta)
                .Go(onComplete);
        }
    }

}
