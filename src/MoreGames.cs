/*
 * Shows a web page listing other apps in an in-app web view, opens the links the page sends back
 * with the system URL handler, and hides the ad banner while the view is on screen. The web view
 * is created once, on first access, and its message, load and close handlers are attached at that
 * point.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using SelleNix.Webview;
using ULocalization;

public class MoreGames : MonoBehaviour, IUIEventListener
{
    UWebview _webview;
    UWebview webview
    {
        get
        {
            if (_webview == null)
            {
                _webview = UWebview.Create();
                // Page messages arrive URL-escaped. After unescaping, http, https and market links
                // go to Application.OpenURL and the text close hides the view; anything else, such
                // as the ua= reply, is only logged.
                _webview.onReceiveWebMessage += (msg) =>
                {
                    Debug.Log(msg);
                    msg = WWW.UnEscapeURL(msg);
                    Debug.Log(msg);
                    if (msg.StartsWith("http:") || msg.StartsWith("https://") || msg.StartsWith("market://"))
                    {
                        Debug.Log("Open url");
                        Application.OpenURL(msg);
                    }
                    else if (msg == "close")
                    {
                        webview.gameObject.SetActive(false);
                    }
                };
                _webview.onWebLoad += (url) =>
                {
                    // Runs after every page load, so each load sends the user agent back as a web
                    // message.
                    webview.raw.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
                };
                _webview.title = Localize.GetValue("moregames");
                _webview.onClose += () =>
                {
                    this.GetStack().PopView();
                };
            }
            return _webview;
        }
    }

    public ApplicationView appView;

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShowEnd)
        {
            OnShow();
        }
        else if (evt.type == UIEventType.OnHideEnd)
        {
            OnHide();
        }
    }

    public void OnShow()
    {
        var url =
            "http://dev.example:7000/moreapps/?language={0}&channel={1}&fromUnity=true&package={2}";
        url =
            string.Format(url, Application.systemLanguage, AppChannel.channelID, Application.identifier);
        webview.gameObject.SetActive(true);
        webview.LoadURL(url);
        appView.HideBanner();
    }

    public void OnHide()
    {
        appView.ShowBanner();
    }
}
