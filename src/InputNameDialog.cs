/*
 * Asks for a player name and sends it to the server. The OK button trims the text and rejects
 * empty input, then shows a loading view while GameNet posts the name. On success the name is
 * stored locally and the dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using ULocalization;
using UAnimation;

public class InputNameDialog : MonoBehaviour, IUIEventListener
{

    /// <summary>
    /// Optional view to push after the name is saved; null leaves the stack as it is once the
    /// dialog closes.
    /// </summary>
    public static string directUIView;

    public GameObject dialog;
    public Button okButton;
    public InputField input;


    void Awake()
    {

		okButton.onClick.AddListener(() => 
		{
			if (input.text.Trim().Length == 0) 
			{
				DialogMessage.Show(Localize.GetValue("nameEmpty"));
				return;
			}
			this.GetStack().PushView("NetworkLoading", PushMode.Additive); 
			var name = input.text.Trim();
			GameNet.PostUpdateName(UserData.uid, name, (obj)=>
            {
                // The first pop removes the loading view; on success, the second pop removes this
                // dialog.
                this.GetStack().PopView();
                if (obj.success)
                {
                    UserData.playerName = name;
                    this.GetStack().PopView();
                    if (directUIView != null)
                    {
                        this.GetStack().PushView(directUIView, PushMode.HideCurrent);
                    }
                }
                else
                {
                    DialogMessage.Show(obj.error);
                }
            });
		});
    }

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == SelleNix.UI.UIEventType.OnView)
        {
            Show();
        }
    }

    public void Show()
    {
        UIStack _stack = this.GetStack();
        // Without a network connection the dialog does not animate in; dismissing the message pops
        // the stack with a count of 2.
        if (!GameNet.isNetworkOn)
        {
            DialogMessage.Show(Localize.GetValue("networkOff"), ()=> 
            {
                _stack.PopView(2);
            });
            return;
        }
        transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1).Ease(UAnimation.EaseType.EaseOutElastic).Go();
        Tween.Make(gameObject).GraphicColorTo(new Color(0, 0, 0, 0.5f)).Duration(0.5f).Go();
    }

    public void Hide()
    {
        this.GetStack().PopView();
    }



    
}
