/*
 * Behaviour whose Awake and Update methods do nothing.
 */
using UnityEngine;

public class MenuTitle : MonoBehaviour {
    void Awake () {
    }

    void Update () {

    }
}
