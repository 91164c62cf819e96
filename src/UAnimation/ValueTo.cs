/*
 * Interpolates a float and passes it to a callback on each frame, leaving the object untouched.
 * Without Setup it runs from 0 to 1.
 */
using System;

namespace UAnimation
{
    public class ValueTo : IAction
    {
        private float _from;
        private float _to = 1f;
        private Action<float> _onValueUpdate;

        public void Setup(float from, float to, Action<float> onValueUpdate)
        {
            this._from = from;
            this._to = to;
            this._onValueUpdate = onValueUpdate;
        }

        internal override void Update(float t)
        {
            base.Update(t);

            // From 10 to 20, t 0.25 gives 12.5. A null callback is skipped.
            float newValue = _from + t * (_to - _from);

            if (this._onValueUpdate != null)
            {
                _onValueUpdate(newValue);
            }
        }
    }
}
