/*
 * Checks the pooled list views on a 200-high ScrollRect over ten 50-high rows. NewRow counts row
 * creations, Refresh records each refreshed index, and Rendered reads back the texts of the active
 * rows under itemContainer. Tests cover which rows show at different scroll positions, reuse of
 * pooled rows, refreshes limited to changed visible data, a refresh that throws, and the start
 * progress of CommonPoolList.
 */
using System.Collections.Generic;
using System.Linq;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FastListTests : EngineTest
{
    /// <summary>
    /// Rows are reused, so this stays at four, the number of 50-high rows a 200-high view needs.
    /// </summary>
    int _created;
    readonly List<int> _refreshed = new List<int>();
    static readonly List<object> Rows = Enumerable.Range(0, 10).Select(i => (object)("r" + i)).ToList();

    // A 200-high scroll view over ten 50-high rows. There is no layout pass: the content is given the
    // height its ContentSizeFitter would give it.
    static GameObject List(System.Type listType)
    {
        var go = UI("List");
        // While the object is inactive, Unity holds back Awake on the components added below until
        // the content and ScrollRect are wired.
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(300, 200);
        var content = (RectTransform)UI("Content", go.transform).transform;
        content.anchorMin = new Vector2(0, 1); content.anchorMax = Vector2.one; content.pivot = new Vector2(0.5f, 1);
        // 500 is ten rows × 50.
        content.sizeDelta = new Vector2(0, 500); content.anchoredPosition = Vector2.zero;
        go.AddComponent<ScrollRect>().content = content;
        go.AddComponent<FastListView>();
        go.AddComponent(listType);
        go.SetActive(true);
        return go;
    }

    GameObject NewRow() { _created++; return UI("Row", null, typeof(Text)); }
    void Refresh(GameObject row, object data, int index) { row.GetComponent<Text>().text = (string)data; _refreshed.Add(index); }

    static string[] Rendered(GameObject list)
    {
        // Only active children count, so rows parked in the pool are left out.
        return list.GetComponent<FastListView>().itemContainer.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void OnlyRowsInViewAreRequestedAndRowsLeavingGoBackToThePool()
    {
        var list = List(typeof(FastListViewPool));
        var pool = list.GetComponent<FastListViewPool>();
        pool.Setup(new FastListViewPool.Config { data = Rows, minItemSize = 50, onNew = NewRow, onRefresh = Refresh });
        Frames(1);
        Assert.Equal(new[] { "r0", "r1", "r2", "r3" }, Rendered(list));

        // The scroll range is 500 − 200 = 300, so halfway shows content 150 to 350, which is r3
        // through r6.
        list.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.5f;
        Frames(1);
        Assert.Equal(new[] { "r3", "r4", "r5", "r6" }, Rendered(list));
        // Scrolling rendered new rows by reusing the four already built.
        Assert.Equal(4, _created);

        _refreshed.Clear();
        var changed = Rows.ToArray();
        changed[5] = "R5";
        changed[8] = "R8";
        // Only index 5 is refreshed: index 8 changed too, but it is out of view.
        pool.UpdateDatas(changed);
        Frames(1);
        Assert.Equal(new[] { 5 }, _refreshed);
        Assert.Equal(new[] { "r3", "r4", "R5", "r6" }, Rendered(list));
        Assert.Equal(7, list.GetComponent<FastListView>().IndexOfData("r7"));

        var view = list.GetComponent<FastListView>();
        // Eleven rows with one 250 high make 750 of content; the bottom 200 covers r9 and the
        // lower 150 of R8.
        view.OverrideItemSize(8, 250);                               // R8 is measured tall, out of view
        view.InsertDataFront(new object[] { "n" });
        view.progress = 1;
        Frames(1);
        Assert.Equal(new[] { "R8", "r9" }, Rendered(list));           // its size moved with it
    }

    [Fact]
    public void ARowWhoseRequestThrowsIsNotCountedAsRendered()
    {
        var list = List(typeof(FastListViewPool));
        // The refresh for index 1 throws while the first rows render.
        list.GetComponent<FastListViewPool>().Setup(new FastListViewPool.Config { data = Rows, minItemSize = 50, onNew = NewRow,
            onRefresh = (row, data, i) => { if (i == 1) throw new System.Exception("bad row"); Refresh(row, data, i); } });
        Frames(1);
        list.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.5f;
        Frames(1);
        // After scrolling, the four visible rows render normally, and the throw leaves exactly one
        // entry in errors.
        Assert.Equal(new[] { "r3", "r4", "r5", "r6" }, Rendered(list));
        Assert.Single(errors);
    }

    [Fact]
    public void CommonPoolListStartsAtItsProgressOnTheSameList()
    {
        var list = List(typeof(CommonPoolList));
        // Progress 1 starts at the bottom, where the last 200 of 500 hold r6 to r9.
        list.GetComponent<CommonPoolList>().Setup(new CommonPoolList.Config { data = Rows, minItemSize = 50, progress = 1, onNew = NewRow, onRefresh = Refresh });
        Frames(1);
        Assert.Equal(new[] { "r6", "r7", "r8", "r9" }, Rendered(list));

        list.GetComponent<CommonPoolList>().dynamicList.progress = 0;
        Frames(1);
        Assert.Equal(new[] { "r0", "r1", "r2", "r3" }, Rendered(list));
        // Jumping to the top reused the same four rows.
        Assert.Equal(4, _created);
        Assert.Empty(errors);
    }
}
