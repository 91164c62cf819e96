/*
 * Converts a position into the local space of the canvas tagged RootCanvas, which is found once
 * and cached.
 */
using UnityEngine;

public class PointerConvert
{
    static Canvas _rootCanvas;

    public static Canvas rootCanvas
    {
        get
        {
            if (_rootCanvas == null)
            {
                // Throws if no object carries the tag.
                _rootCanvas = GameObject.FindWithTag("RootCanvas").GetComponent<Canvas>();
            }
            return _rootCanvas;
        }
    }

    public static Vector3 ScreenToCanvasSpace(Vector3 pos)
    {
        return rootCanvas.transform.InverseTransformPoint(pos);
    }
}
