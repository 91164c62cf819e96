/*
 * Chainable shortcuts that fetch the action of a given type from the tween, configure it and hand
 * the same tween back, so Make(go).MoveTo(p).Duration(d).Go() reads as one expression. The
 * one-argument forms leave the start to be read from the object when the tween starts. The
 * two-argument forms fix the start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
	public static class TweenExt
	{
		public static Tween MoveTo(this Tween tween, Vector3 pos)
		{
			tween.GetAction<MoveTo>().To(pos);
			return tween;
		}

		public static Tween MoveTo(this Tween tween, Vector3 from,
			Vector3 to)
		{
			tween.GetAction<MoveTo>().From(from).To(to);
			return tween;
		}

		public static Tween ScaleTo(this Tween tween, Vector3 scale)
		{
			tween.GetAction<ScaleTo>().To(scale);
			return tween;
		}

		public static Tween ScaleTo(this Tween tween, Vector3 from,
			Vector3 to)
		{
			tween.GetAction<ScaleTo>().From(from).To(to);
			return tween;
		}

		/// <summary>
		/// RotateTo.To already returns the tween, and that tween is passed back unchanged.
		/// </summary>
		public static Tween RotateTo(this Tween tween, Vector3 rotation)
		{
			tween.GetAction<RotateTo>().To(rotation);
			return tween;
		}

		public static Tween RotateTo(this Tween tween, Vector3 from,
			Vector3 to)
		{
			tween.GetAction<RotateTo>().From(from).To(to);
			return tween;
		}

		public static Tween ValueTo(this Tween tween, float from, float to,
			Action<float> onValueUpdate)
		{
			tween.GetAction<ValueTo>().Setup(from, to, onValueUpdate);
			return tween;
		}

		public static Tween Move(this Tween tween, Vector3 delta)
		{
			tween.GetAction<Move>().To(delta);
			return tween;
		}

		public static Tween GraphicColorTo(this Tween tween, Color color)
		{
			tween.GetAction<GraphicColorTo>().To(color);
			return tween;
		}

		public static Tween GroupFadeTo(this Tween tween, float from, float to)
		{
			tween.GetAction<GroupFadeTo>().From(from).To(to);
			return tween;
		}

		/// <summary>
		/// Unlike GroupFadeTo, this drives the CanvasGroup through ValueTo's callback. The group is
		/// added and its alpha set to from immediately, so the object shows the start value even
		/// during any delay.
		/// </summary>
		public static Tween GroupAlphaTo(this Tween tween, float from, float to)
		{
			var group = tween.gameObject.GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = tween.gameObject.AddComponent<CanvasGroup>();
			}
			group.alpha = from;
			tween.ValueTo(from, to, (alpha) => { group.alpha = alpha; });

			return tween;
		}

		/// <summary>
		/// Needs a MaskableGraphic on the object; otherwise Fade logs an error on every frame.
		/// </summary>
		public static Tween AlphaTo(this Tween tween, float from, float to)
		{
			var action = tween.GetAction<Fade>();
			action.From(from);
			action.To(to);

			return tween;
		}

		public static Tween PathTo(this Tween tween, Func<float, Vector3> pathFunc)
		{
			tween.GetAction<PathTo>().SetPathFunc(pathFunc);
			return tween;
		}

		public static Tween AnchorTo(this Tween tween, Vector3 to)
		{
			tween.GetAction<AnchorTo>().To(to);
			return tween;
		}
	}
}
