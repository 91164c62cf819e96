/*
 * Runs the pause overlay. The game timer stops once the dialog's show animation ends and restarts
 * once its hide ends, and each of the three buttons leaves the dialog in a different way.
 */
using UAnimation;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;

public class PauseDialog : MonoBehaviour, IUIEventListener
{
    [SerializeField]
    GameObject dialog;
    [SerializeField]
    Button _restart;
    [SerializeField]
    Button _resume;
    [SerializeField]
    Button _menu;

    void Start()
    {
        _resume.onClick.AddListener(() =>
        {
            this.GetStack().PopView();
            AudioController.Play("button_pressed");
        });
        _menu.onClick.AddListener(() =>
        {
            // Pops two views, the dialog and the screen beneath it, which returns to the view that
            // lies below both.
            this.GetStack().PopView(2);
            AudioController.Play("button_pressed");
        });
        _restart.onClick.AddListener(() =>
        {
            this.GetStack().PopView();
            GameController.Restart();
            AudioController.Play("button_pressed");
        });
    }

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShowEnd)
        {
            OnShow();
            TimeCounter.paused = true;
        }
        else if (evt.type == UIEventType.OnHideEnd)
        {
            TimeCounter.paused = false;
        }
    }


    void OnShow()
    {
        // Starting from zero scale lets the elastic tween pop the dialog open over one second.
        dialog.transform.localScale = Vector3.zero;
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1f).Ease(UAnimation.EaseType.EaseOutElastic).Go();
    }
}
