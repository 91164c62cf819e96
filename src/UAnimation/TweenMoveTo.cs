/*
 * Component that tweens its available target to a fixed position when Play is called, using its
 * own time, easing and time-scale settings.
 */
using UnityEngine;

namespace UAnimation {
    [AddComponentMenu("Tween/TweenMoveTo")]
    public class TweenMoveTo : TweenBase {
        [Tooltip("目标位置")]
        public Vector3 position = Vector3.one;
        public override void Play() {
            Tween.Make(availableTarget)
                .Duration(time)
                .Ease(availableEaseFunc)

                .MoveTo(position)
                .IgnoreSystemTimeScale(ignoreTimeScale)
                .Go(onComplete);
        }
    }

}
