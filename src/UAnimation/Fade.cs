/*
 * Fades a UI graphic's alpha from one value to another and keeps its RGB. Go snaps the alpha to
 * the start value before any frame runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
	public class Fade : IAction
	{
		private float _from;
		private float _to;

		public void From(float from)
		{
			_from = from;
		}

		public void To(float to)
		{
			_to = to;
		}

		/// <summary>
		/// Looks up the MaskableGraphic on every call. Without one it logs an error and changes
		/// nothing.
		/// </summary>
		private void SetAlphaTo(float alpha)
		{
			var graphic = tween.transform.GetComponent<MaskableGraphic>();
			if (graphic != null)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
			}
			else
				Debug.LogError($"graphic is null:{tween.gameObject.name}");
		}

		internal override void Go()
		{
			SetAlphaTo(this._from);
		}

		internal override void Update(float t)
		{
			var newAlpha = _from + (_to - _from) * t;
			SetAlphaTo(newAlpha);
		}
	}
}
