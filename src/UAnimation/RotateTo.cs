/*
 * Rotates the transform by interpolating Euler angles and converting the result to a quaternion on
 * every frame.
 */
using UnityEngine;

namespace UAnimation
{
    public class RotateTo : IAction
    {
        private Vector3 _targetRotation;
        private Vector3 _startRotation;
        private bool _fromCurrentRotation = true;
        public RotateTo From(Vector3 rotation)
        {
            this._startRotation = rotation;
            _fromCurrentRotation = false;
            return this;
        }
        /// <summary>
        /// Returns the owning tween, not this action, so no action method can follow it in a chain.
        /// </summary>
        public Tween To(Vector3 rotation)
        {
            _targetRotation = rotation;
            return tween;
        }

        internal override void Go()
        {
            if (_fromCurrentRotation) { _startRotation = tween.transform.localRotation.eulerAngles; }
        }

        internal override void Update(float t)
        {
            // Angles are interpolated one component at a time. From (0,350,0) to (0,10,0) the turn
            // runs 340 degrees down through 180, not the short 20.
            var ro = Quaternion.Euler(Vector3.LerpUnclamped(_startRotation, _targetRotation, t));
            tween.transform.localRotation = ro;
        }
    }
}
