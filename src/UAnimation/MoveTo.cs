/*
 * Moves the tween's transform in local space from a start position to a target position,
 * interpolating linearly by t.
 */
using UnityEngine;

namespace UAnimation
{
	public class MoveTo : IAction
	{
		private Vector3 _fromPos;
		private Vector3 _toPos;
		private bool _fromCurrent = true;
		public MoveTo From(Vector3 fromPos)
		{
			_fromPos = fromPos;
			_fromCurrent = false;
			return this;
		}

		public MoveTo To(Vector3 targetPos)
		{
			_toPos = targetPos;
			return this;
		}

		/// <summary>
		/// Without From, the start is the current local position and is not mapped. An explicit
		/// From and the To are mapped through tween.matrix when it is enabled, so a translation of
		/// (10,0,0) turns To (1,0,0) into (11,0,0).
		/// </summary>
		internal override void Go()
		{
			if (_fromCurrent)
				_fromPos = tween.transform.localPosition;
			else
			{
				if (tween.enableMatrix)
				{
					_fromPos = tween.matrix.MultiplyPoint3x4(_fromPos);
				}
			}

			if (tween.enableMatrix)
			{
				_toPos = tween.matrix.MultiplyPoint3x4(_toPos);
			}
		}

		internal override void Update(float t)
		{
			Transform trans = tween.transform;

			Vector3 newPos = this._fromPos + (this._toPos - this._fromPos) * t;

			trans.localPosition = newPos;
		}
	}
}
