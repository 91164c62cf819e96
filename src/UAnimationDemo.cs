/*
 * Declares a tween field, a time scale of 1 and a callback, with no behavior.
 */
using UnityEngine;
using UAnimation;
using System;

public class UAnimationDemo : MonoBehaviour {
    Tween _t;

    public float timescale = 1.0f;
    public Action onAc;
}
