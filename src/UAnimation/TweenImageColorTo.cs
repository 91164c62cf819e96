/*
 * Component that tints the target's Graphic from its current colour to targetColor over time, then
 * calls onComplete.
 */
using UnityEngine;

namespace UAnimation
{
    [AddComponentMenu("Tween/TweenImageColorTo")]
    public class TweenImageColorTo : TweenBase
    {
       public Color targetColor = Color.white;

        public override void Play()
        {
            Tween.Make(availableTarget).GraphicColorTo(targetColor).Ease(availableEaseFunc).Duration(time).IgnoreSystemTimeScale(ignoreTimeScale).Go(onComplete);
        }
    }
}
