/*
 * A ballistic drop: each frame it moves the local position by the velocity and then adds a
 * constant downward acceleration. If targetY was set, crossing below it snaps to that height,
 * stops the motion and fires onTargetArrived. The component destroys itself when disabled or
 * invisible.
 */
using System;
using UnityEngine;

public class DropAnim : MonoBehaviour
{
    Vector2 _velocity;
    float _acc = -2940;
    bool _running = true;
    public Action onDisappear;
    public Action onTargetArrived;
    float _targetY;
    bool _enableTargetY;
    public float targetY{
        set{
            _targetY = value ;
            _enableTargetY = true;
        }
    }

    private void OnEnable()
    {
        // These are integer ranges: x is -200..199 and y is an even value from 200 to 598, so
        // every drop starts moving upward.
        _velocity = new Vector2(UnityEngine.Random.Range(-200,200),UnityEngine.Random.Range(100,300) * 2);
    }

    private void OnDisable()
    {

        Destroy(this);
    }

    private void OnBecameInvisible()
    {
        Destroy(this);
    }

    private void Update()
    {
        if (!_running)
            return;
        var pos = transform.localPosition;
        pos += (Vector3)_velocity * Time.deltaTime;
        if(_enableTargetY && pos.y < _targetY){
            pos.y = _targetY;
            _running = false;
            if (onTargetArrived != null)
                onTargetArrived();
        }
        transform.localPosition = pos;
        _velocity += new Vector2(0, _acc * Time.deltaTime);
    }
}
