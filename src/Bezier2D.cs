/*
 * A quadratic Bezier curve between two points, bent by one control point and sampled by Evaluate.
 */
using UnityEngine;

public class Bezier2D
{
    Vector2 _startPoint;
    Vector2 _endPoint;
    Vector2 _controlPoint;
    public Bezier2D(Vector2 startPoint,Vector2 endPoint,Vector2 controlPoint){
        _startPoint = startPoint;
        _endPoint = endPoint;
        _controlPoint = controlPoint;
    }

    public Vector2 Evaluate(float t){
        // At t = 0.5 the weights are 0.25, 0.5 and 0.25, and t is not clamped.
        return (1-t)*(1-t)*_startPoint + 2*t*(1-t)*_controlPoint+t*t*_endPoint;
    }
}
