/*
 * Moves a GameObject's local position from a start point to an end point. Each point is either an
 * absolute position or an offset from where the object stands when Play runs. The result is handed
 * to Tween.Make with the inherited duration, delay, time-scale flag, easing and completion
 * callback.
 */
using UnityEngine;

namespace UAnimation {
    [CreateAssetMenu(menuName = "Animations/Move")]
    public class TweenMoveAnimation : TweenAnimationBase {
        public RelativeMode fromMode = RelativeMode.Absoultely;
        public RelativeMode toMode = RelativeMode.Absoultely;
        public Vector3 from;
        public Vector3 to;

        public override void Play(GameObject go) {
            // If a mode matches neither branch, its endpoint stays at the origin. For example,
            // with localPosition (1,0,0), a Relatived from of (0,2,0) gives _from (1,2,0).
            Vector3 _from = Vector3.zero;
            Vector3 _to = Vector3.zero;

            if (fromMode == RelativeMode.Relatived) {
                _from = go.transform.localPosition + from;
            }
            else if (fromMode == RelativeMode.Absoultely) {
                _from = from;
            }
            if (toMode == RelativeMode.Relatived) {
                _to = go.transform.localPosition + to;
            }
            else if (toMode == RelativeMode.Absoultely) {
                _to = to;
            }
            Tween.Make(go)
                .Duration(duration)
                .Delay(delay)
                .IgnoreSystemTimeScale(ignoreTimeScale)
                .Ease(ease.func)
                .MoveTo(_from, _to)
                .Go(onComplete);
        }
    }

}
