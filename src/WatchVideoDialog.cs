/*
 * Offers a reward video. Show fills in the description, adds a note when no video can be played,
 * sets the button state and animates in, and the UI stack's hide event deactivates the dialog.
 * Because isAdAvailable returns false, the button is always disabled and WatchVideo does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;
using SelleNix.UI;

public class WatchVideoDialog : MonoBehaviour, IUIEventListener
{

    public GameObject dialog;
    public Button watchButton;
    public Text des;

    void Awake()
    {
        watchButton.onClick.AddListener(() => 
        {
            WatchVideo();
        });
    }

    private bool isAdAvailable
    {
        get { return false; }
    }

    private void ShowAD()
    {

    }

    public void WatchVideo()
    {
        if (isAdAvailable)
        {
            ShowAD();
        }
    }

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == SelleNix.UI.UIEventType.OnView)
        {
            Show();
        }
        else if (evt.type == SelleNix.UI.UIEventType.OnHideBegin)
        {
            Hide();
        }
    }

    public void Show()
    {
        des.text = StringConfig.GetString("watchVideoDes");
        if (!isAdAvailable)
        {
            // Unity rich text colors the unavailable note red.
            des.text += "\n<color=#FF0000>(" + StringConfig.GetString("videoNotAvaliable") + ")</color>";
        }
        // The flag is read on each showing, so the button state is refreshed every time the dialog
        // opens.
        watchButton.interactable = isAdAvailable;
        gameObject.SetActive(true);

        transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1).Ease(UAnimation.EaseType.EaseOutElastic).Go();
        Tween.Make(gameObject).GraphicColorTo(new Color(0, 0, 0, 0.5f)).Duration(0.5f).Go();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
