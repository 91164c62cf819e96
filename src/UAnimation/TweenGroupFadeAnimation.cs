/*
 * Fades the whole object through a CanvasGroup. The group's alpha is set to fromAlpha as soon as
 * Play runs, before the delay elapses.
 */
using UnityEngine;

namespace UAnimation
{
    [CreateAssetMenu(menuName = "Animations/GroupFade")]
    public class TweenGroupFadeAnimation : TweenAnimationBase
    {
        public float fromAlpha;
        public float toAlpha;

        public override void Play(GameObject go)
        {
            Tween.Make(go).Duration(duration).IgnoreSystemTimeScale(ignoreTimeScale).Delay(delay).GroupAlphaTo(fromAlpha, toAlpha).Mode(tweenMode).Ease(ease.func).Go(onComplete);
        }
    }
}
