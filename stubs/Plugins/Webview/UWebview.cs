// Stand-in for SelleNix.Webview (a native webview plugin, not available here): a page is an URL that
// "loads" on the next frame; scripts sent to the page are kept; the page's messages and the close
// button come from the host through ReceiveWebMessage and Close, as the native side calls back.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SelleNix.Webview
{
    public class UWebview : MonoBehaviour
    {
        public class Raw
        {
            /// <summary>Every script evaluated in the page, in order.</summary>
            public readonly List<string> evaluated = new List<string>();
            public void EvaluateJS(string js) { evaluated.Add(js); }
        }

        public event Action<string> onReceiveWebMessage;
        public event Action<string> onWebLoad;
        public event Action onClose;
        public string title { get; set; }
        public string url { get; private set; }
        public Raw raw { get; } = new Raw();

        public static UWebview Create()
        {
            return new GameObject("UWebview").AddComponent<UWebview>();
        }

        public void LoadURL(string url)
        {
            this.url = url;
            StartCoroutine(Load(url));
        }

        IEnumerator Load(string url)
        {
            yield return null;
            if (this.url == url) onWebLoad?.Invoke(url);
        }

        public void ReceiveWebMessage(string message) { onReceiveWebMessage?.Invoke(message); }

        public void Close() { onClose?.Invoke(); }
    }
}
