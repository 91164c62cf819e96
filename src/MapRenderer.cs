/*
 * Draws the board: on the first SetMap it makes the 81 CellViews from the cell prefab, as its
 * children, each placed at CalculateCellPosition and selecting its cell when clicked; SetMap binds
 * them to the map's cells. The selected cell shows its CellView's selectedCell sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapRenderer : MonoBehaviour
{
    public const float CellSize = 76f;
    public const float BlockGap = 4f;

    [SerializeField] private CellView _cellPrefab;

    private readonly CellView[] _views = new CellView[81];
    private readonly Sprite[] _normalSprites = new Sprite[81];

    /// <summary>
    /// The centre of a cell in the renderer's local space; row 0 is the top row, the board is centred.
    /// </summary>
    public static Vector2 CalculateCellPosition(int row, int col)
    {
        return new Vector2((col - 4) * CellSize + (col / 3 - 1) * BlockGap, (4 - row) * CellSize - (row / 3 - 1) * BlockGap);
    }

    void Awake()
    {
        NumberSelector.onCellSelected += OnCellSelected;
    }

    void OnDestroy()
    {
        NumberSelector.onCellSelected -= OnCellSelected;
    }

    public void SetMap(Map map)
    {
        if (NumberSelector.selectedCell != null) NumberSelector.selectedCell = null;
        for (int i = 0; i < 81; i++)
        {
            if (_views[i] == null)
            {
                var view = Instantiate(_cellPrefab, transform);
                view.name = "Cell_" + i / 9 + "_" + i % 9;
                view.gameObject.SetActive(true);
                view.localPosition = CalculateCellPosition(i / 9, i % 9);
                view.GetComponent<Button>().onClick.AddListener(view.OnSelected);
                _normalSprites[i] = view.GetComponent<Image>().sprite;
                _views[i] = view;
            }
            _views[i].Bind(map.cells[i]);
        }
    }

    public void ShowAnswer()
    {
        foreach (var view in _views) if (view != null) view.isAnswerMode = true;
    }

    public void HideAnswer()
    {
        foreach (var view in _views) if (view != null) view.isAnswerMode = false;
    }

    /// <summary>
    /// Flashes the cells that make an entry wrong.
    /// </summary>
    public void AnimErrorCell(List<Map.Cell> cells)
    {
        foreach (var cell in cells) _views[cell.row * 9 + cell.col].AnimError();
    }

    private void OnCellSelected(Map.Cell cell)
    {
        for (int i = 0; i < 81; i++)
            if (_views[i] != null)
                _views[i].GetComponent<Image>().sprite = cell != null && _views[i].cell == cell ? _views[i].selectedCell : _normalSprites[i];
    }
}
