/*
 * Tints the Graphic on the tween's object from its colour at start to a target colour, which
 * defaults to white.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UAnimation
{
    public class GraphicColorTo : IAction
    {
        Color _fromColor;
        Color _toColor = Color.white;
        Graphic _graphic;

        public Graphic graphic
        {
            get
            {
                if (_graphic == null)
                {
                    // Found once and cached.
                    _graphic = tween.GetComponent<Graphic>();
                }
                return _graphic;
            }
        }

        public void To(Color color)
        {
            _toColor = color;
        }

        internal override void Go()
        {
            _fromColor = graphic.color;
        }

        internal override void Update(float t)
        {
            // Reads the cached field, not the property, so it relies on Go having filled the field
            // first.
            _graphic.color = Color.LerpUnclamped(_fromColor, _toColor, t);
        }
    }
}
