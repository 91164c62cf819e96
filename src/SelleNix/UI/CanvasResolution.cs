/*
 * Sets the CanvasScaler to match height on screens wider than its reference aspect, and to match
 * width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelleNix.UI
{
    public class CanvasResolution : MonoBehaviour
    {
        private void Awake()
        {
            CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
            // For example, a 2560x1080 screen against a 1920x1080 reference has 2.37 > 1.78, which
            // gives 1.
            if ((float)Screen.width / Screen.height >
                canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y)
            {
                canvasScaler.matchWidthOrHeight = 1f;
            }
            else
            {
                canvasScaler.matchWidthOrHeight = 0;
            }
        }
    }
}
