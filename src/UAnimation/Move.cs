/*
 * Moves the transform by a relative offset from wherever it is when the tween starts.
 */
using UnityEngine;

namespace UAnimation
{
    public class Move : IAction
    {
        private Vector3 _delta;
        private Vector3 _fromPos;
        private Vector3 _toPos;


        internal override void OnInit(Tween tween)
        {
            base.OnInit(tween);
        }

        public Tween To(Vector3 delta)
        {
            this._delta = delta;
            return tween;
        }

        /// <summary>
        /// The delta is mapped as a direction, so the matrix's translation is ignored. For example,
        /// position (2,0,0) with delta (1,1,0) ends at (3,1,0) and passes (2.5,0.5,0) at t 0.5.
        /// </summary>
        internal override void Go()
        {
            if (tween.enableMatrix)
            {
                _delta = tween.matrix.MultiplyVector(_delta);
            }
            _fromPos = tween.transform.localPosition;
            _toPos = tween.transform.localPosition + _delta;
        }

        internal override void Update(float t)
        {
            base.Update(t);
            tween.transform.localPosition = Vector3.LerpUnclamped(_fromPos, _toPos, t);
        }
    }
}
