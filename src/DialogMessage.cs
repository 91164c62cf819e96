/*
 * Modal message box on the main stack. Show stores the text, the OK callback and the No flag in
 * static fields, then pushes the dialog as an additive view. The Initialize event reads those
 * fields, so a second Show before then replaces them.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using UAnimation;

public class DialogMessage : MonoBehaviour, IUIEventListener
{
    [SerializeField]
    Text _text;
    [SerializeField]
    Button _ok;
    [SerializeField]
    Button _no;
    [SerializeField]
    GameObject _root;
    static string _message;
    static System.Action _onOK;
    static bool _hasNo;


    void Start()
    {
        // When an OK callback is given, OK leaves the dialog open and the callback must close it,
        // for example with Hide.
        _ok.onClick.AddListener(() =>
        {
            if (_onOK != null)
                _onOK();
            else
                this.GetStack().PopView();
        });
        _no.onClick.AddListener(() =>
        {
            this.GetStack().PopView();
        });
    }

    public void OnUIEvent(UIEvent evt)
    {
        if(evt.type == UIEventType.Initialize)
        {
            _text.text = _message;
            _root.transform.localScale = Vector3.zero;
            _no.gameObject.SetActive(_hasNo);
            Tween.Make(_root, true).Duration(0.5f).ScaleTo(Vector3.one).Ease(CustomEase.GetEaseFunc("scaleback")).Go();
        }
    }


    public static void Show(string message,System.Action onOK = null,bool hasNo = false)
    {
        _message = message;
        _onOK = onOK;
        _hasNo = hasNo;
        UIStack.Find("main").PushView("DialogMessage", PushMode.Additive, null);
    }

    public static void Hide()
    {
        var stack = UIStack.Find("main");
        // Pops only when the dialog is on top, so another view is never removed.
        if(stack.currentView.name == "DialogMessage")
        {
            stack.PopView();
        }
    }
}
