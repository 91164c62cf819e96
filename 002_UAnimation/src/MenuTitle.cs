using UnityEngine;

public class MenuTItle : MonoBehaviour {
    void Awake () {
    }

    void Update () {

    }
}
