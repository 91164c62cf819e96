/*
 * One group of a UIScene: its page history, first page first, the last page being the current one.
 * Each meta says whether its page is in sight while the group is shown. Single hides the pages in sight,
 * Additive keeps them, Replace drops the current page; a page already in the history moves to the top.
 * A page that leaves the history is hidden and gets OnPopup. Pages are looked up, or loaded, through the
 * scene by URL whenever they are shown, so a page destroyed meanwhile is loaded again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageGroup
{
    readonly UIScene _scene;
    readonly int _index;
    readonly List<UIPageMeta> _pages;
    bool _hidden;
    public bool debugOn;

    public UIPageGroup(UIScene scene, int index)
    {
        _scene = scene;
        _index = index;
        _pages = new List<UIPageMeta>();
    }

    /// <summary>
    /// A group restored from saved metas: its pages stay out of sight until Show.
    /// </summary>
    public UIPageGroup(UIScene scene, int index, List<UIPageMeta> pages)
    {
        _scene = scene;
        _index = index;
        _pages = new List<UIPageMeta>(pages);
        _hidden = true;
    }

    public int Count
    {
        get { return _pages.Count; }
    }

    public bool isEmpty
    {
        get { return _pages.Count == 0; }
    }

    public string currentPageURL
    {
        get { return isEmpty ? null : _pages[_pages.Count - 1].pageUrl; }
    }

    public string GetPageName(int index)
    {
        return _pages[index].pageUrl;
    }

    public int LastIndexOfPage(string pageName)
    {
        return _pages.FindLastIndex(m => m.pageUrl == pageName);
    }

    public List<UIPageMeta> ClonePageStack()
    {
        return new List<UIPageMeta>(_pages);
    }

    public void Show()
    {
        _hidden = false;
        foreach (var meta in _pages.ToArray())
        {
            if (meta.visible)
            {
                _scene.EnsurePage(meta.pageUrl).Show();
            }
        }
    }

    public void Hide()
    {
        _hidden = true;
        foreach (var meta in _pages)
        {
            var page = _scene.GetPage(meta.pageUrl);
            if (meta.visible && page != null)
            {
                page.Hide();
            }
        }
    }

    public void ToPage(string pageURL, UIScene.PageMode mode)
    {
        string from = currentPageURL;
        UIPage page = _scene.EnsurePage(pageURL);
        int old = LastIndexOfPage(pageURL);
        if (old >= 0)
        {
            _pages.RemoveAt(old);
        }
        if (mode == UIScene.PageMode.Replace && !isEmpty && from != pageURL)
        {
            Drop(_pages.Count - 1);
        }
        else if (mode == UIScene.PageMode.Single)
        {
            for (int i = 0; i < _pages.Count; i++)
            {
                SetVisible(i, false);
            }
        }
        _pages.Add(new UIPageMeta { pageUrl = pageURL, visible = true });
        page.Show();
        Transition(from);
    }

    /// <summary>
    /// Completes, with the page, once the page is loaded and shown.
    /// </summary>
    public AsyncAction ToPageAsync(string pageURL, UIScene.PageMode mode)
    {
        var act = new AsyncAction();
        var load = _scene.LoadPageAsync(pageURL);
        load.OnCompleted(() =>
        {
            ToPage(pageURL, mode);
            act.Complete(load.value);
        });
        return act;
    }

    /// <summary>
    /// Drops the current page and brings the one below into sight.
    /// </summary>
    public void Back()
    {
        if (isEmpty)
        {
            return;
        }
        string from = currentPageURL;
        Drop(_pages.Count - 1);
        if (!isEmpty)
        {
            SetVisible(_pages.Count - 1, true);
        }
        Transition(from);
    }

    /// <summary>
    /// Drops the pages above the last one of that name and shows the group with it in sight; without
    /// such a page every page is dropped and the result is false.
    /// </summary>
    public bool BackUntil(string pageName)
    {
        string from = currentPageURL;
        int index = LastIndexOfPage(pageName);
        while (_pages.Count > index + 1)
        {
            Drop(_pages.Count - 1);
        }
        if (index >= 0)
        {
            _pages[index] = new UIPageMeta { pageUrl = pageName, visible = true };
            Show();
        }
        Transition(from);
        return index >= 0;
    }

    public void RemovePage(string pageName)
    {
        string from = currentPageURL;
        for (int i = _pages.Count - 1; i >= 0; i--)
        {
            if (_pages[i].pageUrl == pageName)
            {
                Drop(i);
            }
        }
        if (from != currentPageURL && !isEmpty)
        {
            SetVisible(_pages.Count - 1, true);
        }
    }

    void SetVisible(int index, bool visible)
    {
        var meta = _pages[index];
        if (meta.visible == visible)
        {
            return;
        }
        _pages[index] = new UIPageMeta { pageUrl = meta.pageUrl, visible = visible };
        if (_hidden)
        {
            return;
        }
        if (visible)
        {
            _scene.EnsurePage(meta.pageUrl).Show();
        }
        else
        {
            var page = _scene.GetPage(meta.pageUrl);
            if (page != null)
            {
                page.Hide();
            }
        }
    }

    void Drop(int index)
    {
        var meta = _pages[index];
        _pages.RemoveAt(index);
        var page = _scene.GetPage(meta.pageUrl);
        if (page == null)
        {
            return;
        }
        if (meta.visible && !_hidden)
        {
            page.Hide();
        }
        page.EnsureUIEvent(UIAssembly.UIEventType.OnPopup).Invoke();
    }

    void Transition(string from)
    {
        if (from == currentPageURL)
        {
            return;
        }
        if (debugOn)
        {
            Debug.LogFormat("[UIPageGroup] {0}: {1} ==> {2}", this, from, currentPageURL);
        }
        _scene.GetComponent<UISceneEventDispatcher>().DispatchPageTransition(from, currentPageURL);
    }

    public override string ToString()
    {
        return "PageGroup" + _index + "[" + string.Join(",", _pages.Select(m => m.pageUrl).ToArray()) + "]";
    }
}
