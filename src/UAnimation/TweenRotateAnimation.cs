/*
 * Rotates a GameObject from one set of Euler angles to another over time, with the inherited
 * timing, easing, tween mode and completion callback.
 */
using UnityEngine;

namespace UAnimation {
    [CreateAssetMenu(menuName = "Animations/Rotate")]
    public class TweenRotateAnimation : TweenAnimationBase {
        public Vector3 from;
        public Vector3 to;

        public override void Play(GameObject go) {
            // Snaps to the start angles first, because RotateTo only receives the end angles.
            go.transform.localRotation = Quaternion.Euler(from);
            Tween.Make(go)
                .Duration(duration)
                .Delay(delay)
                .RotateTo(to)
                .IgnoreSystemTimeScale(ignoreTimeScale)
                .Mode(tweenMode)
                .Ease(ease.func)
                .Go(onComplete);
        }
    }

}
