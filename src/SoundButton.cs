/*
 * Toggles the global sound setting on click and swaps the sprite to match. It squashes to 0.8
 * scale on press and springs back elastically on release.
 */
using UAnimation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public Sprite normal;
    public Sprite disable;

    void Awake()
    {
        // Sets the sprite from the stored setting before any click, so the icon matches on first
        // display.
        UpdateImage();
    }

    public void UpdateImage()
    {
        if (UserData.isSoundOn)
            GetComponent<Image>().sprite = normal;
        else
            GetComponent<Image>().sprite = disable;
    }

    public void OnPointerClick(PointerEventData evt)
    {
        UserData.isSoundOn = !UserData.isSoundOn;
        UpdateImage();
        AudioController.Play("gem-0");
    }

    public void OnPointerDown(PointerEventData evt)
    {
        Tween.Make(this.gameObject).ScaleTo(new Vector3(0.8f, 0.8f, 1f)).Duration(0.2f).Go();
    }
    public void OnPointerUp(PointerEventData evt)
    {
        Tween.Make(this.gameObject).ScaleTo(Vector3.one).Duration(0.5f).Ease(UAnimation.EaseType.EaseOutElastic).Go();
    }
}
