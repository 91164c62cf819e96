/*
 * Moves the background's edges to suit the view the UI stack shows. While enabled, it listens for
 * stack updates and picks one of five layouts from the view names and flags. Each layout tweens
 * the rect offsets from their current values to fixed targets over 0.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using UAnimation;
using UnityEngine.Analytics;

public class Background : MonoBehaviour
{
    private void OnEnable()
    {
        this.GetStack().onStackUpdate += OnStackUpdate;
    }
    void OnDisable()
    {
        // The null check covers a stack that is already gone when this object is disabled.
        if (this.GetStack() != null)
        {
            this.GetStack().onStackUpdate -= OnStackUpdate;
        }
    }

    void OnStackUpdate(UIStackUpdateArgs args)
    {
        // Branches are tested in order and the first match wins, so target names take priority
        // over source names. For example, going from SubLevelPanel to GamePanel calls ToGame, not
        // ToLong. An additive DialogMessage leaves the background as it is.
        if (args.to == "DialogMessage")
        {
            return;
        }
        if (args.to == "SubLevelPanel")
        {
            ToShort();
        }
        else if (args.to == "GamePanel")
        {
            ToGame();
        }
        else if(args.to == "RankPanel" && args.isShowActionPerformed)
        {
            ToMoreShort();
        }
        else if (args.from == "SubLevelPanel")
        {
            ToLong();
        }
        else if (args.from == "RankPanel" && args.pushMode == PushMode.Pop)
        {
            ToLong();
        }
        else if (args.to == "DailyMenu" && args.isShowActionPerformed)
        {
            ToBottomShort();
        }
        else if (args.from == "DailyMenu" && args.isBack)
        {
            ToLong();
        }
    }

    /// <summary>
    /// Zero offsets put every edge on its anchor. Like the other To methods, it cancels running
    /// tweens first and starts from the current offsets, so an interrupted move continues without a
    /// jump.
    /// </summary>
    public void ToLong()
    {
        RectTransform rect = (transform as RectTransform);

        Tween.RemoveAllAnimations(gameObject);
        var fromMax = rect.offsetMax;
        var toMax = new Vector2(0, 0);

        var fromMin = rect.offsetMin;
        var toMin = new Vector2(0, 0);
        Tween.Make(gameObject).ValueTo(0, 1,(t)=> {
            rect.offsetMax = Vector2.Lerp(fromMax, toMax, t);
            rect.offsetMin = Vector2.Lerp(fromMin, toMin, t);
            }).Duration(0.5f).Go();
    }

    /// <summary>
    /// Pushes the left and bottom edges out by 8.6 and 8.7 units and the right edge out by 1.75.
    /// </summary>
    public void ToGame()
    {
        RectTransform rect = (transform as RectTransform);

        Tween.RemoveAllAnimations(gameObject);
        var fromMax = rect.offsetMax;
        var toMax = new Vector2(1.75f, 0);

        var fromMin = rect.offsetMin;
        var toMin = new Vector2(-8.6f, -8.7f);
        Tween.Make(gameObject).ValueTo(0, 1, (t) => {
            rect.offsetMax = Vector2.Lerp(fromMax, toMax, t);
            rect.offsetMin = Vector2.Lerp(fromMin, toMin, t);
        }).Duration(0.5f).Go();
    }

    /// <summary>
    /// Lowers the top edge by 49 and raises the bottom edge by 71.5.
    /// </summary>
    public void ToShort()
    {
        RectTransform rect = (transform as RectTransform);

        Tween.RemoveAllAnimations(gameObject);
        var fromMax = rect.offsetMax;
        var toMax = new Vector2(0, -49);

        var fromMin = rect.offsetMin;
        var toMin = new Vector2(0, 71.5f);
        Tween.Make(gameObject).ValueTo(0, 1, (t) => {
            rect.offsetMax = Vector2.Lerp(fromMax, toMax, t);
            rect.offsetMin = Vector2.Lerp(fromMin, toMin, t);
        }).Duration(0.5f).Go();
    }
    /// <summary>
    /// Lowers only the top edge, by 160.
    /// </summary>
    public void ToMoreShort()
    {
        RectTransform rect = (transform as RectTransform);

        Tween.RemoveAllAnimations(gameObject);
        var fromMax = rect.offsetMax;
        var toMax = new Vector2(0, -160);

        var fromMin = rect.offsetMin;
        var toMin = new Vector2(0, 0);
        Tween.Make(gameObject).ValueTo(0, 1, (t) => {
            rect.offsetMax = Vector2.Lerp(fromMax, toMax, t);
            rect.offsetMin = Vector2.Lerp(fromMin, toMin, t);
        }).Duration(0.5f).Go();
    }
    /// <summary>
    /// Raises only the bottom edge, by 82.
    /// </summary>
    public void ToBottomShort()
    {
        RectTransform rect = (transform as RectTransform);

        Tween.RemoveAllAnimations(gameObject);
        var fromMax = rect.offsetMax;
        var toMax = new Vector2(0, 0);

        var fromMin = rect.offsetMin;
        var toMin = new Vector2(0, 82);
        Tween.Make(gameObject).ValueTo(0, 1, (t) => {
            rect.offsetMax = Vector2.Lerp(fromMax, toMax, t);
            rect.offsetMin = Vector2.Lerp(fromMin, toMin, t);
        }).Duration(0.5f).Go();
    }
}
