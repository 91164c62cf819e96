/*
 * Moves a UI element's anchored position linearly by t, from its current position or a given start
 * to a target.
 */
using UnityEngine;

namespace UAnimation
{
	public class AnchorTo : IAction
	{
		private Vector3 _fromPos;
		private Vector3 _toPos;
		private bool _fromCurrent = true;
		public AnchorTo From(Vector3 fromPos)
		{
			_fromPos = fromPos;
			_fromCurrent = false;
			return this;
		}

		public AnchorTo To(Vector3 targetPos)
		{
			_toPos = targetPos;
			return this;
		}

		internal override void Go()
		{
			if (_fromCurrent)
				_fromPos =( tween.transform as RectTransform).anchoredPosition3D;
		}

		/// <summary>
		/// Needs a RectTransform. On a plain Transform the as-cast gives null and setting the
		/// position throws. No matrix mapping applies here.
		/// </summary>
		internal override void Update(float t)
		{
			RectTransform trans = tween.transform as RectTransform;

			Vector3 newPos = this._fromPos + (this._toPos - this._fromPos) * t;

			trans.anchoredPosition3D = newPos;
		}
	}
}
