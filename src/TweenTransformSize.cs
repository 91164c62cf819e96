using UnityEngine;
using UAnimation;
using UnityEngine.Events;

public class TweenTransformSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}
}
