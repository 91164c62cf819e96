/*
 * Places the transform on each frame at an anchor plus the point that a caller-supplied path
 * function returns for t.
 */
using System;
using UnityEngine;

namespace UAnimation
{
	public class PathTo : IAction
	{
		public PathTo SetPathFunc(Func<float, Vector3> pathFunc)
		{
			_pathFunc = pathFunc;
			return this;
		}

		private Func<float, Vector3> _pathFunc;

		private Vector3 _anchor = new Vector3(0, 0, 0);
		public void SetAnchor(Vector3 anchor)
		{
			_anchor = anchor;
		}

		internal override void Go()
		{
			base.Go();
		}

		internal override void Update(float t)
		{
			// Throws if no path function was set.
			var pos = _pathFunc(t);

			tween.transform.localPosition = _anchor + pos;
		}
	}
}
