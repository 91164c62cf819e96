/*
 * Alpha fade asset, the same as the plain fade one under another menu name: it hands onComplete
 * to Go, so a bunch or other caller learns when the fade finishes.
 */
using UnityEngine;

namespace UAnimation
{
    [CreateAssetMenu(menuName = "Animations/FadeInOut")]
    public class TweenFadeInOutAnimation : TweenAnimationBase
    {
        public float fromAlpha;
        public float toAlpha;

        public override void Play(GameObject go)
        {
            Tween.Make(go).AlphaTo(fromAlpha, toAlpha)
                 .Delay(delay)
                 .Duration(duration)
                 .Mode(tweenMode)
                 .IgnoreSystemTimeScale(ignoreTimeScale)
                 .Ease(ease.func)
                 .Go(onComplete);
        }
    }

}
