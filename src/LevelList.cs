/*
 * Dragging moves the image vertically to follow the pointer in canvas space, with x kept at 0. A
 * click pushes the game view onto the navigation stack.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using UnityEngine.EventSystems;
using ULocalization;
public class LevelList : MonoBehaviour
{
    public Image image;
    
	public void OnDrag(BaseEventData pointerEventData)
    {
        Vector3 newPos = PointerConvert.ScreenToCanvasSpace((pointerEventData as PointerEventData).position);
		image.rectTransform.localPosition = new Vector3(0, newPos.y, 0);
    }

    public void OnClick(BaseEventData evt)
    {
        Navigation.Push("game");
    }
}
