/*
 * A number-pad button that either edits the selected cell's note marks or submits its digit as an
 * answer, depending on GameController.markMode. It recolors itself when mark mode changes. In
 * answer mode it hides itself while NumberTryer flies a copy of the digit to the cell, and shows
 * itself again when that flight ends. A correct answer is written into the cell only after
 * landing, then a cell-update broadcast and a win check follow.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberItemView : MonoBehaviour
{
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Image _eraser;

    private bool _markMode;
    private bool _disable;
    private bool _up = false;

    /// <summary>
    /// Shared by every button: the last one clicked in answer mode. It is re-shown before another
    /// button takes its place, so a button hidden by a cut-off flight does not stay hidden.
    /// </summary>
    private static GameObject _selected;

    void Awake()
    {
        gameObject.SetActive(true);
        GameController.onMarkModeUpdate += OnMarkUpdate;
    }

    private void OnMarkUpdate(bool value)
    {
        markMode = value;
    }

    void OnDestroy()
    {
        GameController.onMarkModeUpdate -= OnMarkUpdate;
    }

    public bool markMode
    {
        set
        {
            _markMode = value;
            RebuildColor();
        }
    }

    public bool disable
    {
        set
        {
            _disable = value;
            RebuildColor();
        }
    }

    private void RebuildColor()
    {
        var color = _markMode ? new Color(247f / 255f, 230f / 255f, 174f / 255f, 255f / 255f) : Color.white;
        _text.color = _disable ? Color.red : Color.black;
        GetComponent<Image>().color = color;
    }

    public bool up
    {
        get
        {
            return _up;
        }
        set
        {
            if (!_up && value)
            {
                _up = value;
                // The 10-unit lift is applied only when the value actually changes, so repeated
                // sets never stack offsets.
                transform.localPosition += new Vector3(0, 10, 0);
            }
            else if (_up && !value)
            {
                _up = value;
                transform.localPosition -= new Vector3(0, 10, 0);
            }
        }
    }

    public void OnNumberClick()
    {
        var selectedCell = NumberSelector.selectedCell;
        if (GameController.markMode)
        {
            // Number 0 is the eraser button; in mark mode it clears every note on the cell.
            if (number == 0)
            {
                selectedCell.ClearMarkValues();
            }
            else
            {
                if (selectedCell.IsValueMarked(number))
                {
                    selectedCell.RemoveMarkValue(number);
                }
                else
                {
                    selectedCell.AddMarkValue(number);
                }
            }
        }
        else
        {
            // An empty list of conflicting cells means the entry is accepted.
            var wrongCells = GameController.map.CheckValid(selectedCell.row, selectedCell.col, number);
            var isCorrect = wrongCells.Count == 0;

            if (_selected != null)
            {
                _selected.SetActive(true);
            }
            _selected = gameObject;

            if (!isCorrect)
            {
                gameObject.SetActive(false);
                NumberTryer.Go(transform.position, number, isCorrect, () =>
                {
                    gameObject.SetActive(true);
                });

                GameUI.current.ShowErrorTip(wrongCells);
            }
            else
            {
                gameObject.SetActive(false);

                NumberTryer.Go(transform.position, number, isCorrect, () =>
                {
                    gameObject.SetActive(true);
                    // The cell value is committed inside the callback, so the board changes when
                    // the digit lands.
                    selectedCell.userValue = number;
                    GameController.InvokeCellUpdate(selectedCell);
                    if (GameController.map.isWin)
                    {
                        GameController.EndGame(true);
                    }
                });
            }
        }
    }

    public int number
    {
        get
        {
            // The eraser still reads back as 0, because the setter writes "0" into the hidden
            // label.
            return int.Parse(_text.text);
        }
        set
        {
            _text.gameObject.SetActive(value > 0);
            _text.text = value.ToString();
            _eraser.gameObject.SetActive(value == 0);
        }
    }
}
