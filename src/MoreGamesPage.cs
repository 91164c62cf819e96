/*
 * Shows a web page of other apps while the UIPage on this object is on screen. The webview is
 * created on first use. It opens received links outside the app, hides itself on a "close"
 * message, and asks the page for the browser user agent after each load. On close it raises
 * onClose. Showing the page loads an address built from the system language, the channel
 * identifier and the app identifier, and hiding only deactivates the webview.
 */
using System;
using UnityEngine;
using SelleNix.Webview;
using UnityEngine.Events;

[RequireComponent(typeof(UIPage))]
public class MoreGamesPage : MonoBehaviour {

    public UnityEvent onClose;

    private UWebview _webview;

    private UWebview webview {
        get {
            if (_webview == null) {
                _webview = UWebview.Create();
                _webview.onReceiveWebMessage += (msg) => {
                    Debug.Log(msg);
                    // Messages arrive URL-escaped, so they are unescaped before the prefix checks
                    // and the comparison with "close".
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

                _webview.title = ULocalization.Localize.GetValue("moregames").Replace("\n", "");

                _webview.onClose += () => {
                    if(onClose != null) {
                        onClose.Invoke();
                    }
                    // The scene manager goes back only while this page is still current, so a
                    // close after the page was already left does not pop some other page.
                    if(UISceneManager.current.currentPageID == name) {
                        UISceneManager.current.Back();
                    }
                };
            }
            return _webview;
        }
    }

    void Awake() {
        GetComponent<UIPage>().onShowEnd.AddListener(() => {
            OnShow();
        });
        GetComponent<UIPage>().onHideEnd.AddListener(() => {
            OnHide();
        });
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
