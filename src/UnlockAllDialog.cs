/*
 * Dialog registered with DialogManager that starts hidden and, when shown, scales in over a
 * half-transparent backdrop; its menu action resets the level and leaves through Navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;

public class UnlockAllDialog : IDialog
{

    public GameObject dialog;

    void Awake()
    {
        DialogManager.Register<UnlockAllDialog>(this);
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        gameObject.SetActive(true);

        transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1).Ease(UAnimation.EaseType.EaseOutElastic).Go();
        Tween.Make(gameObject).GraphicColorTo(new Color(0, 0, 0, 0.5f)).Duration(0.5f).Go();
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
    }

    public void OnToMenu()
    {
        // Hides first so the back key is re-enabled, then pops Navigation twice before playing the
        // click sound.
        GameController.ResetCurrentLevel();
        Hide();
        Navigation.Pop();
        Navigation.Pop();
        AudioController.Play("button_pressed");
    }
}
