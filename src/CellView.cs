/*
 * Renders one map cell: its digit, its pencil-mark digits and its background color. Bind attaches
 * a callback to the cell so that each update re-reads the value, visibility, text color, marks and
 * background. The isAnswerMode setter switches between showing the solution digit in red and
 * restoring the player's own entry or marks. Given cells use black text, player entries green and
 * marked entries red. A click hands the bound cell to NumberSelector.
 */
using System;
using System.Collections.Generic;
using ULocalization;
using UAnimation;
using UnityEngine;
using UnityEngine.UI;

public class CellView : MonoBehaviour
{
    /// <summary>
    /// Text color for digits the player entered; used by the Bind callback and by ClearColored.
    /// </summary>
    private static readonly Color UserFillColor = new Color(18 / 255f, 156 / 255f, 0 / 255f);
    public Sprite selectedCell;
    
    [SerializeField]private Text _number;
    
    /// <summary>
    /// Set only by Bind; isAnswerMode, ClearColored and AnimError read it through the cell
    /// property, so they need Bind to have run first.
    /// </summary>
    private Map.Cell _cell;

    /// <summary>
    /// Pencil-mark labels: label i stands for digit i+1.
    /// </summary>
    [SerializeField]
    private Text[] _tipNumbers;

    /// <summary>
    /// 很丑陋的命名，但是按钮 clicked 事件最方便
    /// </summary>
    public void OnSelected()
    {
        // GameController.Help reads this selection to decide which cell to fill.
        NumberSelector.selectedCell = _cell;
    }
    
    /// <summary>
    /// 获取默认的背景颜色
    /// </summary>
    /// <param name="cell"></param>
    /// <returns></returns>
    private Color GetCellDefaultColor(Map.Cell cell)
    {
        // Null and non-given cells return opaque white before the setting is checked, so only
        // given cells follow the background setting: fully transparent when it is off, cream when
        // it is on.
        if (cell == null)
        {
            return new Color(1, 1, 1);
        }

        if (!cell.isDefaultShow)
        {
            return new Color(1, 1, 1);
        }

        if (!GameSetting.enableCellBackground)
        {
            return new Color(1, 1, 1, 0);
        }
        else
        {
            return new Color(255 / 255f, 248 / 255f, 225 / 255f);            
        }
    }
    
    /// <summary>
    /// 将一个 Cell 对象绑定到这里
    /// </summary>
    /// <param name="cell"></param>
    /// <param name="markColor"></param>
    public void Bind(Map.Cell cell, bool markColor = false)
    {
        if (markColor)
        {
            MarkColored();
        }
        else
        {
            _number.color = Color.black;

        }
        var bg = GetComponent<Image>();

        // Assigned with =, not +=, so whichever view binds the cell last owns its callback.
        cell.onCellUpdate = (obj) =>
        {
            number = cell.userValue;
            isNumberVisible = cell.isShow;
            // Given digits stay black; player digits are red when bound with markColor, otherwise
            // green.
            _number.color = cell.isDefaultShow ? Color.black : (markColor ? Color.red : UserFillColor);
            ShowMarkNums(cell.GetMarkValues());

            bg.color = GetCellDefaultColor(obj);
        };
        // Stops any running tween on this object, such as the AnimError flash, so it cannot later
        // overwrite the background set below.
        Tween.RemoveAllAnimations(gameObject);
        cell.FireUpdate();

        this._cell = cell;
        bg.color = GetCellDefaultColor(cell);
        ShowMarkNums(cell.GetMarkValues());
    }
    /// <summary>
    /// 答案开启和关闭的视觉效果
    /// </summary>
    public bool isAnswerMode
    {
        set
        {
            // Given cells never change between answer mode and normal mode.
            if (cell.isDefaultShow) return;

            if (value) //开启
            {
                // The solution digit is shown in red and the pencil marks are hidden, so the two
                // never overlap.
                MarkColored();
                number = cell.number;
                _number.gameObject.SetActive(true);

                HideMarkNumbers();
            }
            else
            {
                _number.gameObject.SetActive(cell.isShow);
                
                if (cell.isShow)//为空时不显示数字0
                {
                    number = cell.userValue;
                    ClearColored();
                    HideMarkNumbers();
                }
                else
                {
                    // An empty cell gets its pencil marks back instead of a digit.
                    ShowMarkNums(cell.GetMarkValues());
                }
                
                
            }
        }
    }

    public void MarkColored()
    {
        _number.color = Color.red;
    }

    public void ClearColored()
    {
        _number.color = cell.isDefaultShow ? Color.black : UserFillColor;
    }

    /// <summary>
    /// 它内部绑定的 Cell 对象
    /// </summary>
    public Map.Cell cell => _cell;
    
    /// <summary>
    /// 设置相对位置
    /// </summary>
    /// <param name="value"></param>
    public Vector2 localPosition 
    {
        set
        {
            GetComponent<RectTransform>().localPosition = value;
        }
    }

    
    /// <summary>
    /// 设置数字，当用户设置的时候反映到自己的数据结构中
    /// </summary>
    public int number
    {
        set { _number.text = value.ToString(); }
    }

    public bool isNumberVisible { set => _number.gameObject.SetActive(value); }

    private void ShowMarkNums(List<int> markNumbers)
    {
        // The set collapses duplicates; values outside 1..label count light nothing. Example:
        // marks [2, 5] with nine labels activate the labels at indices 1 and 4.
        HashSet<int> markNumbersSet = new HashSet<int>(markNumbers);
        for (int i=0;i<_tipNumbers.Length;++i)
        {
            _tipNumbers[i].gameObject.SetActive(markNumbersSet.Contains(i+1));
            // Label text is rewritten on every call, so the labels need no digits set in the
            // scene.
            _tipNumbers[i].text = (i+1).ToString();
        }
    }

    /// <summary>
    /// 闪一下红色
    /// </summary>
    public void AnimError()
    {
        var img = GetComponent<Image>();
        // Taken before the tween starts, so the fade returns to the default color rather than to
        // the red.
        var originColor = GetCellDefaultColor(cell);
        
        var opacity = 0.5f;
        // Fades to half-transparent red over 1 s, then waits 1 s and fades back over 1 s, about 3
        // s in all.
        Tween.Make(img.gameObject, true).GraphicColorTo(new Color(1,0,0,opacity)).Duration(1f).Go(() => { Tween.Make(img.gameObject, true).GraphicColorTo(originColor).Duration(1f).Delay(1f).Go(); });
    }

    private void HideMarkNumbers()
    {
        // Only deactivates the labels; their text is left as it was.
        for (int i=0;i<_tipNumbers.Length;++i)
            _tipNumbers[i].gameObject.SetActive(false);
    }
}
