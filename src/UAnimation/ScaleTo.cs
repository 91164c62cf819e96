/*
 * Scales the tween's transform from a start scale to a target scale, linearly by t. The start
 * defaults to the current local scale, captured in Go.
 */
using UnityEngine;

namespace UAnimation
{
    public class ScaleTo : IAction
    {
        private Vector3 _startScale;
        private Vector3 _targetScale;
        private bool _fromCurrent = true;
        public ScaleTo From(Vector3 fromScale)
        {
            this._startScale = fromScale;
            _fromCurrent = false;
            return this;
        }

        public ScaleTo To(Vector3 target)
        {
            _targetScale = target;
            return this;
        }

        /// <summary>
        /// Go overwrites the stored scales with their matrix-mapped values. With enableMatrix on,
        /// To must be set again before each start, or the mapping is applied twice.
        /// </summary>
        internal override void Go()
        {
            if (_fromCurrent) { _startScale = tween.transform.localScale; }
            else
            {
                if (tween.enableMatrix)
                {
                    _startScale = tween.matrix.MultiplyVector(_startScale);
                }
            }

            if (tween.enableMatrix)
            {
                _targetScale = tween.matrix.MultiplyVector(_targetScale);
            }
        }

        internal override void Update(float t)
        {
            // At t 0.5, scaling from (1,1,1) to (2,2,2) gives (1.5,1.5,1.5).
            var newScale = _startScale + (_targetScale - _startScale) * t;

            tween.transform.localScale = newScale;
        }
    }
}
