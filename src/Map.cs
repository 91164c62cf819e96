/*
 * A Sudoku board: 81 cells, row by row. A level is two lines of 81 digits, the question (0 for an
 * empty cell) and the answer. A save is the board as JSON, the player's values and notes included.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class Map
{
    [Serializable]
    public class Cell
    {
        public int row;
        public int col;
        /// <summary>The answer.</summary>
        public int number;
        public bool isDefaultShow;
        [SerializeField] private int _userValue;
        [SerializeField] private List<int> _marks = new List<int>();

        /// <summary>Called with the cell whenever its value or notes change.</summary>
        public Action<Cell> onCellUpdate;

        public int userValue
        {
            get => _userValue;
            set
            {
                _userValue = value;
                if (value > 0) _marks.Clear();
                FireUpdate();
            }
        }

        public bool isShow => _userValue > 0;

        public void FireUpdate()
        {
            onCellUpdate?.Invoke(this);
        }

        public List<int> GetMarkValues() => new List<int>(_marks);
        public bool IsValueMarked(int n) => _marks.Contains(n);

        public void AddMarkValue(int n)
        {
            if (isShow || _marks.Contains(n)) return;
            _marks.Add(n);
            FireUpdate();
        }

        public void RemoveMarkValue(int n)
        {
            if (_marks.Remove(n)) FireUpdate();
        }

        public void ClearMarkValues()
        {
            _marks.Clear();
            FireUpdate();
        }
    }

    public int hard;
    public bool gotAnswer;
    public int helpUseCount;
    public List<Cell> cells = new List<Cell>();

    public Cell GetCell(int row, int col) => cells[row * 9 + col];

    public bool isWin => cells.Count == 81 && cells.TrueForAll(c => c.userValue == c.number);

    public void LoadDefault(string question, string answer, int hard)
    {
        question = question.Trim();
        answer = answer.Trim();
        this.hard = hard;
        cells.Clear();
        for (int i = 0; i < 81; i++)
        {
            var cell = new Cell { row = i / 9, col = i % 9, number = answer[i] - '0', isDefaultShow = question[i] != '0' };
            if (cell.isDefaultShow) cell.userValue = cell.number;
            cells.Add(cell);
        }
    }

    public void LoadSave(string text)
    {
        JsonUtility.FromJsonOverwrite(text, this);
    }

    public byte[] Save()
    {
        return Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
    }

    /// <summary>
    /// The cells that make n wrong at (row, col): shown cells of its row, column or block holding n; if
    /// none does but n is not the answer, the cell itself. Empty when n is right.
    /// </summary>
    public List<Cell> CheckValid(int row, int col, int n)
    {
        var result = new List<Cell>();
        foreach (var c in cells)
        {
            if (c.row == row && c.col == col) continue;
            var peer = c.row == row || c.col == col || (c.row / 3 == row / 3 && c.col / 3 == col / 3);
            if (peer && c.isShow && c.userValue == n) result.Add(c);
        }
        var self = GetCell(row, col);
        if (result.Count == 0 && self.number != n) result.Add(self);
        return result;
    }
}
