/*
 * Shows a web page of other apps while the UIView on this object is on screen, driven by UI events
 * rather than page callbacks. The webview is created on first use. It opens received links outside
 * the app, hides itself on a "close" message, and asks the page for the browser user agent after
 * each load. On close it raises onClose and pops this view from its stack. Showing the view loads
 * an address built from the system language, the channel identifier and the app identifier.
 */
using System;
using UnityEngine;
using SelleNix.Webview;
using SelleNix.UI;
using UnityEngine.Events;

[RequireComponent(typeof(UIView))]
public class MoreGamesView : MonoBehaviour, IUIEventListener{

    public UnityEvent onClose;

    private UWebview _webview;

    private UWebview webview {
        get {
            if(_webview == null) {
                _webview = UWebview.Create();
                _webview.onReceiveWebMessage += (msg) => {
                    Debug.Log(msg);
                    msg = WWW.UnEscapeURL(msg);
                    Debug.Log(msg);
                    if(msg.StartsWith("http:") || msg.StartsWith("https://") || msg.StartsWith("market://")) {
                        Application.OpenURL(msg);
                    } else if(msg == "close") {
                        webview.gameObject.SetActive(false);
                    }
                };
                _webview.onWebLoad += (url) => {
                    webview.raw.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
                };

                _webview.title = ULocalization.Localize.GetValue("moregames");

                _webview.onClose += () => {
                    if(onClose != null) {
                        onClose.Invoke();
                    }

                    UIStack stack = this.GetStack();
                    // The view is popped only when the stack has a current view and that view has
                    // this object's name, so a close after the view was replaced leaves the stack
                    // alone.
                    if(stack.hasCurrentView && stack.currentView.name == name) {
                        this.GetStack().PopView(null);
                    }
                };
            }
            return _webview;
        }
    }

    /// <summary>
    /// Only the end of showing and the end of hiding are handled; every other event type is
    /// ignored.
    /// </summary>
    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShowEnd) {
            OnShow();
        }
        else if (evt.type == UIEventType.OnHideEnd) {
            OnHide();
        }
    }

    void OnShow() {
        string string_url = "http://moreapps.example:7000/moreapps/?language={0}&channel={1}&fromUnity=true&package=" + Application.identifier;
        string_url = string.Format(string_url, Application.systemLanguage, AppChannel.channelID);
        webview.gameObject.SetActive(true);
        webview.LoadURL(string_url);
    }

    void OnHide() {
        webview.gameObject.SetActive(false);
    }
}
