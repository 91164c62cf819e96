/*
 * Fade asset that plays an alpha tween on the given object's MaskableGraphic, using the asset's
 * delay, duration, mode, time-scale and easing settings.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName ="Animations/ColorFade")]
	public class TweenFadeAnimation : TweenAnimationBase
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
