/*
 * Start and Update are empty, so this component has no behaviour.
 */
using UnityEngine;

public class LightBlock2D : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
