/// <summary>
/// Pairs a page URL string with a visibility flag; alongside it, an enum chooses between keeping a
/// page's layer and moving the page to the top.
/// </summary>
public struct UIPageMeta
{
    public string pageUrl;
    public bool visible;
}

public enum UIShowOpition
{
    KeepLayer,
    Top,
}
