/*
 * Manages one screen's UI navigation as a stack of page groups. The top group is the visible one,
 * and each group keeps its own page history. Navigation calls either go to the top group or push
 * and pop whole groups. Pages that are not children of this object are loaded by asset path from
 * the serialized collections. Awake registers the scene and indexes child UIAssembly objects, and
 * Start restores a saved state or opens the default page. OnDestroy can save the stack into a
 * static cache keyed by the object's name, so a later instance with the same name picks it up
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UDesign;
using UnityEngine;


/// <summary>
/// Navigation state lives in _pageGroupStack. _uiassemblys maps child names to UIAssembly objects;
/// it is built in Awake, grown by AddUI, and pruned by ContainsUI when an entry was destroyed.
/// </summary>
[RequireComponent(typeof(UISceneEventDispatcher))]
public class UIScene : MonoBehaviour
{

    /// <summary>
    /// Raised through _sceneEvent around ToPageAsync: Begin fires before navigation starts, and End
    /// fires when the returned action completes.
    /// </summary>
    public enum EventType
    {
        BeginToPageAsync,
        EndToPageAsync,
    }

    /// <summary>
    /// The one-argument ToPage uses Single. A brand new group always opens its first page with
    /// Additive, whatever mode was asked for.
    /// </summary>
    public enum PageMode
    {
        Single,
        Additive,
        Replace
    }
    [Serializable]
    public class SceneEvent : EnumableUnityEvents<EventType>
    {
    }

    /// <summary>
    /// A plain snapshot of the navigation stack. Groups are stored bottom first, each holding page
    /// metas in its group's order, so RestoreToState can push them in list order and end with the
    /// last group on top.
    /// </summary>
    public class State
    {
        List<List<UIPageMeta>> _stacks = new List<List<UIPageMeta>>();

        public State PushGroup()
        {
            _stacks.Add(new List<UIPageMeta>());
            return this;
        }
        public State Push(UIPageMeta pageMeta)
        {
            // Adds to the most recently pushed group, so PushGroup must come first; with no group
            // the index is -1 and the call throws.
            _stacks[_stacks.Count - 1].Add(pageMeta);
            return this;
        }
        public int groupCount
        {
            get
            {
                return _stacks.Count;
            }
        }
        internal List<UIPageMeta> GetGroup(int index)
        {
            return _stacks[index];
        }
    }

    /// <summary>
    /// Static, so it is shared by every scene. Start fires it once per child assembly found in
    /// Awake.
    /// </summary>
    public static Action<string, UIAssembly> onUIAttached;
    // must assets, and can be scene objetcs;
    [SerializeField]
    private DynamicUIPageCollection[] _dynamicLoadPages = new DynamicUIPageCollection[0];
    public string defaultUIPage = "";

    /// <summary>
    /// Peek gives the visible group. Stack enumeration and ElementAt(0) also start from the top,
    /// and the index loops below rely on that.
    /// </summary>
    Stack<UIPageGroup> _pageGroupStack = new Stack<UIPageGroup>();
    Dictionary<string, UIAssembly> _uiassemblys = new Dictionary<string, UIAssembly>();
    public Action onStart;
    public Action<string, string> onPageTransition;

    /// <summary>
    /// 场景状态存储区
    /// </summary>
    static Dictionary<string, State> _sceneStateCache = new Dictionary<string, State>();

    /// <summary>
    /// 替换栈
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="state"></param>
    public static void ReplaceStateSave(string sceneName, State state)
    {
        // Overwrites any earlier snapshot under the same name, so only the latest save per scene
        // name is kept.
        if (_sceneStateCache.ContainsKey(sceneName))
        {
            _sceneStateCache[sceneName] = state;
            return;
        }
        _sceneStateCache.Add(sceneName, state);
    }
    /// <summary>
    /// 是否存在状态栈
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    public static bool HasStateSave(string sceneName)
    {
        return _sceneStateCache.ContainsKey(sceneName);
    }

    public static State RemoveStateSave(string sceneName)
    {
        // Removing instead of reading means a snapshot is restored at most once. RecoverPageStack
        // relies on this, so a later load of the same scene starts fresh unless it was saved
        // again.
        if (HasStateSave(sceneName) == false)
        {
            return null;
        }
        State res = _sceneStateCache[sceneName];
        _sceneStateCache.Remove(sceneName);
        return res;
    }
    public static void ClearStateSave()
    {
        _sceneStateCache.Clear();
    }
    public static State GetStateSave(string sceneName)
    {
        if (HasStateSave(sceneName) == false)
        {
            return null;
        }
        return _sceneStateCache[sceneName];
    }

    [SerializeField]
    bool _debugLogOn = true;

    [SerializeField]
    SceneEvent _sceneEvent = new SceneEvent();

    public bool debugLogOn
    {
        get
        {
            return _debugLogOn;
        }
        set
        {
            _debugLogOn = value;
        }
    }
    /// <summary>
    /// Registration happens here because OnEnable runs after Awake and calls SetActiveScene, which
    /// throws for names that are not yet registered.
    /// </summary>
    void Awake()
    {
        UISceneManager.RegisterScene(this);
        //为了能够获取子节点的组件，只能预热一下了.
        Warm(gameObject);
        // BuildPages only indexes direct children that carry UIAssembly; deeper descendants are
        // not registered.
        BuildPages();
    }
    void Start()
    {
        // The keys are copied to an array so a handler can change the dictionary without breaking
        // this loop.
        foreach (string name in _uiassemblys.Keys.ToArray())
        {
            if (onUIAttached != null)
            {
                onUIAttached(name, _uiassemblys[name]);
            }
        }
        // A saved snapshot for this scene name wins. The default page opens only when nothing was
        // restored and nothing has navigated before Start.
        if (RecoverPageStack() == false)
        {
            if (_pageGroupStack.Count == 0)
            {
                ToPage(defaultUIPage);//must before to start!!
            }
        }
        if (onStart != null)
        {
            onStart();
        }
    }
    /// <summary>
    /// Callbacks are dropped so their handlers do not outlive the scene. The snapshot only reads
    /// the page stack, so taking it after unregistering is fine.
    /// </summary>
    void OnDestroy()
    {
        UISceneManager.UnregisterScene(this);
        onStart = null;
        onPageTransition = null;
        if (saveStateWhenDestroy)
        {
            SaveSceneState();
        }
    }
    public bool saveStateWhenDestroy;
    /// <summary>
    /// Stack.ToList returns the top group first, so the loop walks it backwards to store the bottom
    /// group first. Example: A at the bottom and B on top gives ToList [B, A]; i = 1 stores A as
    /// group 0, then B becomes group 1. RestoreToState then pushes A and then B, so B ends on top
    /// again.
    /// </summary>
    public State CopyState()
    {
        var state = new State();
        var pagegroups = _pageGroupStack.ToList();
        for (int i = pagegroups.Count - 1; i >= 0; i--)
        {
            var pg = pagegroups[i];
            state.PushGroup();
            var metas = pg.ClonePageStack();
            for (int j = 0; j < metas.Count; j++)
            {
                state.Push(metas[j]);
            }
        }
        return state;
    }
    void SaveSceneState()
    {
        ReplaceStateSave(this.name, CopyState());
    }
    bool RecoverPageStack()
    {
        State s = RemoveStateSave(this.name);
        if (s == null)
        {
            return false;
        }
        this.RestoreToState(s);
        return true;
    }

    /// <summary>
    /// Hides the current top group, then discards the whole stack. Group i is rebuilt from state
    /// group i, and only the new top group is shown afterwards.
    /// </summary>
    public void RestoreToState(State state)
    {
        if (currentPageGroup != null)
        {
            currentPageGroup.Hide();
        }
        _pageGroupStack.Clear();
        //先创建所有的page groups
        for (int i = 0; i < state.groupCount; i++)
        {
            var pg = new UIPageGroup(this, i, state.GetGroup(i));
            _pageGroupStack.Push(pg);
        }
        if (currentPageGroup != null)
        {
            currentPageGroup.Show();
        }
    }
    /// <summary>
    /// Every enable makes this scene current in UISceneManager, so when several scenes are enabled
    /// the last one wins.
    /// </summary>
    void OnEnable()
    {
        UISceneManager.SetActiveScene(name);
    }

    void BuildPages()
    {

        _uiassemblys.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            var assembly = transform.GetChild(i).GetComponent<UIAssembly>();
            if (assembly != null)
            {
                _uiassemblys.Add(assembly.name, assembly);
            }
        }
    }
    /// <summary>
    /// Recursively switches every inactive object on for a moment and then back off, so components
    /// under inactive parents run their Awake once. The parent is switched on before its children
    /// are visited. Objects that were already active are left as they are.
    /// </summary>
    void Warm(GameObject go)
    {
        bool active = go.activeSelf;
        if (!active)
        {
            go.SetActive(true);
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var c = go.transform.GetChild(i).gameObject;
            Warm(c);
        }
        if (!active)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Null when the stack is empty. Callers use this to choose between the top group and creating
    /// the first group.
    /// </summary>
    UIPageGroup currentPageGroup
    {
        get
        {
            if (_pageGroupStack.Count == 0)
            {
                return null;
            }
            return _pageGroupStack.Peek();
        }
    }
    /// <summary>
    /// A non-negative index counts pages from the top group down, starting with each group's page
    /// 0. A negative index counts backwards from the last page of the bottom group. Example: top
    /// group [t0, t1] above bottom group [b0, b1]. Index 0 gives t0 and index 2 gives b0. Index -1
    /// gives b1 and index -3 gives t1. An index out of range returns null.
    /// </summary>
    public string GetPageName(int index)
    {
        if (index >= 0)
        {
            //从栈顶下来的遍历://hp:实际上可以倒过来访问.
            for (int i = 0; i < _pageGroupStack.Count; i++)
            {
                var g = _pageGroupStack.ElementAt(i);
                for (int j = 0; j < g.Count; j++)
                {
                    if (index == 0)
                    {
                        return g.GetPageName(j);
                    }
                    index--;
                }
            }
        }
        else
        {
            for (int i = _pageGroupStack.Count - 1; i >= 0; i--)
            {
                var g = _pageGroupStack.ElementAt(i);
                for (int j = g.Count - 1; j >= 0; j--)
                {
                    index++;
                    if (index == 0)
                    {
                        return g.GetPageName(j);
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Groups are checked from the bottom of the stack (ElementAt(Count - 1)) toward the top. The
    /// first group that holds the page (a page index of zero or more) sets both outputs; otherwise
    /// both are -1.
    /// </summary>
    public void LastIndexOfPage(string pageName, out int groupIndex, out int pageIndex)
    {
        for (int i = _pageGroupStack.Count - 1; i >= 0; i--)
        {
            groupIndex = i;
            var group = _pageGroupStack.ElementAt(groupIndex);
            pageIndex = group.LastIndexOfPage(pageName);
            if (pageIndex >= 0)
            {
                return;
            }
        }
        groupIndex = -1;
        pageIndex = -1;
    }

    /// <summary>
    /// The new group takes the current stack count as its index, so the first group gets 0, which
    /// matches its position once pushed.
    /// </summary>
    public void ToPageGroup(string pageName)
    {
        UIPageGroup from = currentPageGroup;
        if (from != null)
        {
            from.Hide();
        }
        UIPageGroup to = new UIPageGroup(this, _pageGroupStack.Count);
        to.debugOn = debugLogOn;
        if (debugLogOn)
        {
            Debug.LogFormat("[UIScene] {0} ==> {1}", from == null ? "Empty" : from.ToString(), to.ToString());
        }
        _pageGroupStack.Push(to);
        to.ToPage(pageName, PageMode.Additive);
    }

    /// <summary>
    /// Unlike ToPageGroup, the old group stays visible and the stack stays unchanged while loading.
    /// The new group is pushed and the old one hidden only inside the completion callback.
    /// </summary>
    public AsyncAction ToPageGroupAsync(string pageName)
    {
        UIPageGroup from = currentPageGroup;
        UIPageGroup to = new UIPageGroup(this, _pageGroupStack.Count);
        to.debugOn = debugLogOn;
        if (debugLogOn)
        {
            Debug.LogFormat("[UIScene] {0} ==> {1}", from == null ? "Empty" : from.ToString(), to.ToString());
        }
        var action = to.ToPageAsync(pageName, PageMode.Additive);
        action.OnCompleted(() =>
        {
            // Do Not ToPage, Because Will Destroy Is State
            _pageGroupStack.Push(to);
            if (from != null)
            {
                from.Hide();
            }
        });
        return action;
    }

    /// <summary>
    /// Destroyed Unity objects compare equal to null. So an entry whose assembly was destroyed is
    /// removed here and reported as absent, and FindUIByName and ShowUIAssembly rely on this
    /// pruning.
    /// </summary>
    public bool ContainsUI(string name)
    {
        if (_uiassemblys.ContainsKey(name) == false)
        {
            return false;
        }
        //hp:if destroy,and need remove information.
        if (_uiassemblys[name] == null)
        {
            _uiassemblys.Remove(name);
            return false;
        }
        return true;
    }

    public void ToPage(string pageID)
    {
        ToPage(pageID, PageMode.Single);
    }
    public void ToPageAdditive(string pageID)
    {
        ToPage(pageID, PageMode.Additive);
    }

    /// <summary>
    /// Asks every group, from top to bottom, to drop the page.
    /// </summary>
    public void RemovePage(string pageName)
    {
        for (int i = 0; i < _pageGroupStack.Count; i++)
        {
            _pageGroupStack.ElementAt(i).RemovePage(pageName);
        }
    }

    /// <summary>
    /// Collections are searched in array order and the first non-empty path wins. Null entries are
    /// logged and skipped. An empty string means no collection knows the name.
    /// </summary>
    string FindAssetPath(string name)
    {
        if (_dynamicLoadPages == null)
        {
            throw new Exception("Dynamic Pages is null???");//force do some things T_T
        }
        foreach (var collection in _dynamicLoadPages)
        {
            if (collection == null)
            {
                Debug.LogError("collection is null! Scene = " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
            else
            {
                string res = collection.FindAssetPath(name);
                if (!string.IsNullOrEmpty(res))
                {
                    return res;
                }
            }
        }
        return "";
    }
    bool ContainsPage(string pageURL)
    {
        return transform.Find(pageURL) != null;
    }
    /// <summary>
    /// pageURL is a path relative to this scene's transform, so "A/B" finds child B under child A.
    /// Returns null when there is no such child or the child has no UIPage.
    /// </summary>
    public UIPage GetPage(string pageURL)
    {
        Transform p = transform.Find(pageURL);
        if (p == null)
        {
            return null;
        }
        return p.GetComponent<UIPage>();
    }
    /// <summary>
    /// Looks in the hierarchy first, then falls back to a synchronous load through UIAssemblyCache.
    /// It throws when no collection registers the URL or the loaded object is not a UIPage, so a
    /// returned page is never null.
    /// </summary>
    public UIPage EnsurePage(string pageURL)
    {
        UIPage page = GetPage(pageURL);
        if (page == null)
        {
            string assetPath = FindAssetPath(pageURL);
            if (string.IsNullOrEmpty(assetPath))
            {
                throw new Exception("Can not find dynamic Page named:" + pageURL + ",do you have registered in the scene:" + SceneJumpManager.current + "?");
            }
            page = UIAssemblyCache.Load(assetPath) as UIPage;
            if (page == null)
            {
                throw new Exception("Load page failed: " + pageURL);
            }
        }
        return page;
    }
    /// <summary>
    /// Always returns an AsyncAction. If the page is already in the hierarchy, the action completes
    /// at once with it; otherwise it completes with the loaded value when LoadAsync finishes. A
    /// missing registration throws right away. A null load result throws inside the completion
    /// callback, and act is then never completed.
    /// </summary>
    internal AsyncAction LoadPageAsync(string pageURL)
    {
        UIPage page = GetPage(pageURL);
        AsyncAction act = new AsyncAction();
        if (page == null)
        {
            string assetPath = FindAssetPath(pageURL);
            if (string.IsNullOrEmpty(assetPath))
            {
                throw new Exception("Can not find dynamic Page named:" + pageURL + ",do you have registered in the scene:" + SceneJumpManager.current + "?");
            }
            var load = UIAssemblyCache.LoadAsync(assetPath);
            load.OnCompleted(() =>
            {
                if (load.value == null)
                {
                    throw new Exception("Load Page failed:" + pageURL);
                }
                act.Complete(load.value);
            });
        }
        else
        {
            act.Complete(page);
        }

        return act;
    }
  
    /// <summary>
    /// 跳转到页面 PageID="ACPage/pageName"
    /// <para>pageID是个ResourcedURL</para>
    /// </summary>
    /// <param name="pageURL"></param>
    public void ToPage(string pageURL, PageMode mode)
    {
        // With no group yet, the page opens a new group through ToPageGroup instead of using mode.
        if (currentPageGroup != null)
        {
            currentPageGroup.ToPage(pageURL, mode);
        }
        else
        {
            ToPageGroup(pageURL);
        }
    }
    void OnToPageAsyncComplete()
    {
        _sceneEvent.InvokeEvent(EventType.EndToPageAsync);//whatever
    }
    /// <summary>
    /// The End event is attached to the returned action, so it fires only when that action
    /// completes, not when this method returns.
    /// </summary>
    public AsyncAction ToPageAsync(string pageURL, PageMode mode)
    {
        _sceneEvent.InvokeEvent(EventType.BeginToPageAsync);
        AsyncAction act = null;
        if (currentPageGroup != null)
        {
            act = currentPageGroup.ToPageAsync(pageURL, mode);
        }
        else
        {
            act = ToPageGroupAsync(pageURL);
        }
        act.OnCompleted(OnToPageAsyncComplete);
        return act;
    }

    /// <summary>
    /// Resolved by path under this transform, so the result is null when the current page URL is
    /// not a child.
    /// </summary>
    public UIPage currentPage
    {
        get
        {
            if (currentPageID == null)
            {
                return null;
            }
            return GetPage(currentPageID);
        }
    }
    public string currentPageID
    {
        get
        {
            if (currentPageGroup == null)
            {
                return null;
            }
            return currentPageGroup.currentPageURL;
        }
    }

    /// <summary>
    /// Steps back inside the top group. Only when that leaves the group empty is it popped and the
    /// group below shown again; a group holding one page is removed by a single Back.
    /// </summary>
    public void Back()
    {
        UIPageGroup pageGroup = currentPageGroup;
        if (pageGroup == null)
        {
            return;
        }
        pageGroup.Back();
        if (pageGroup.isEmpty)
        {
            _pageGroupStack.Pop();
            if (currentPageGroup != null)
            {
                currentPageGroup.Show();
            }
            //track
            if (debugLogOn)
            {
                Debug.LogFormat("{0} ==> {1}", pageGroup.ToString(), currentPageGroup == null ? "Null" : currentPageGroup.ToString());
            }
        }
    }
    /// <summary>
    /// Each top group first tries to go back to the page on its own. A group that cannot is popped
    /// whole and the next one is tried. The result is false once there are no groups or the top
    /// group is empty.
    /// </summary>
    public bool BackUntil(string pageName)
    {
        //check first page.
        if (currentPageID == pageName)
        {
            return true;
        }
        while (currentPageGroup != null && !currentPageGroup.isEmpty)
        {
            if (currentPageGroup.BackUntil(pageName))
            {
                return true;
            }
            //hp:对应的跳转也无法获得？
            _pageGroupStack.Pop();
        }
        return false;
    }

    /// <summary>
    /// Add a ui Assembly at here
    /// </summary>
    /// <param name="ui"></param>
    public void AddUI(UIAssembly ui)
    {
        // The assembly is reparented even when its name is already registered. Only a new name, or
        // one whose entry was destroyed, is added and announced through onUIAttached.
        ui.transform.SetParent(transform, false);
        if (ContainsUI(ui.name) == false)
        {
            _uiassemblys.Add(ui.name, ui);
            if (onUIAttached != null)
            {
                onUIAttached(ui.name, ui);
            }
        }
    }
    /// <summary>
    /// Only looks in the registered assemblies; an unknown name logs an error and returns null.
    /// </summary>
    public UIAssembly FindUIByName(string name)
    {
        if (ContainsUI(name))
        {
            return _uiassemblys[name];
        }
        else
        {
            //We can Not support find resources temporarily.
            Debug.LogError("find ui failed by name :" + name + ",current scene is " + UISceneManager.current.name);
            return null;
        }
    }
    /// <summary>
    /// An unregistered name is first loaded synchronously through UIAssemblyCache from its
    /// collection path. The lookup after that decides whether anything can be shown; a name that is
    /// still missing only logs an error.
    /// </summary>
    public void ShowUIAssembly(string name)
    {
        if (ContainsUI(name) == false)
        {
            UIAssemblyCache.Load(FindAssetPath(name));
        }
        var ui = FindUIByName(name);
        if (ui == null)
        {
            Debug.LogError("can not find ui assembly :" + name);
            return;
        }
        ui.Show();
    }

    /// <summary>
    /// Never loads anything, so hiding a name that was never registered only logs errors.
    /// </summary>
    public void HideUIAssembly(string name)
    {
        var ui = FindUIByName(name);
        if (ui == null)
        {
            Debug.LogError("can not find ui assembly :" + name);
            return;
        }
        ui.Hide();
    }

}
