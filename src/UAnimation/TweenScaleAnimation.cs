/*
 * Scales a GameObject from a start scale to an end scale, passing both to ScaleTo, with the
 * inherited duration, delay, time-scale flag, easing and completion callback.
 */
using UnityEngine;

namespace UAnimation {
    [CreateAssetMenu(menuName = "Animations/Scale")]
    public class TweenScaleAnimation : TweenAnimationBase {
        public Vector3 from;
        public Vector3 to;

        public override void Play(GameObject go) {
            Tween.Make(go)
                .ScaleTo(from, to)
                .Duration(duration)
                .Delay(delay)
                .IgnoreSystemTimeScale(ignoreTimeScale)
                .Ease(ease.func)
                .Go(onComplete);
        }
    }

}
