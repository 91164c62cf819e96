/*
 * Registers itself with DialogManager in Awake and starts hidden. Other code sets image to preview
 * a texture and calls Show, and the cancel button hides the dialog through DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;

/// <summary>
/// CN平台分享
/// </summary>
public class ShareDialog : IDialog {

    public GameObject dialog;
    public RawImage uiImage;
    public Button shareButton;
    public Button cancelButton;

    private Texture2D _image;

    void Awake()
    {
        DialogManager.Register<ShareDialog>(this);
        gameObject.SetActive(false);

        shareButton.onClick.AddListener(() => 
        {
        });

        cancelButton.onClick.AddListener(() => 
        {
            DialogManager.Hide<ShareDialog>();
        });
    }



    public Texture2D image
    {
        set 
        { 
            _image = value;
			uiImage.texture = value;
			// Sizes the preview to 80% of this object's rect, e.g. a 1000×600 rect gives 800×480,
			// whatever the texture's own aspect ratio.
			uiImage.rectTransform.sizeDelta = (transform as RectTransform).rect.size * 0.8f;
        }
    }

    public override void Show()
    {
        base.Show();
        gameObject.SetActive(true);

        transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1).Ease(UAnimation.EaseType.EaseOutElastic).Go();
        // The backdrop fades to 0.7 alpha, darker than the 0.5 used by the other dialogs.
        Tween.Make(gameObject).GraphicColorTo(new Color(0, 0, 0, 0.7f)).Duration(0.5f).Go();
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
    }
}
