using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class MapTests : EngineTest
{
    static Map Level(int hard, int sub) => LevelDataLoader.LoadDefault(hard, sub);

    static bool Peers(Map.Cell a, Map.Cell b) => a != b && (a.row == b.row || a.col == b.col || (a.row / 3 == b.row / 3 && a.col / 3 == b.col / 3));

    [Fact]
    public void CheckValid_returns_the_shown_peers_holding_the_digit_else_the_cell_itself_if_wrong()
    {
        var answer = Resources.Load<TextAsset>("Levels/0/0").text.Split('\n')[1];
        var map = new Map();
        map.LoadDefault(new string('0', 81), answer, 0);
        var cell = map.GetCell(4, 4);
        var rowPeer = map.GetCell(4, 0);
        var w = rowPeer.number;
        var far = map.cells.First(c => c.number == w && !Peers(c, cell));

        Assert.Empty(map.CheckValid(4, 4, cell.number));
        Assert.Equal(new[] { cell }, map.CheckValid(4, 4, w));
        rowPeer.userValue = w;
        far.userValue = w;
        Assert.Equal(new[] { rowPeer }, map.CheckValid(4, 4, w));
        var colPeer = map.cells.First(c => c.col == 4 && c.row / 3 != 1 && c.number != w && c.number != cell.number);
        colPeer.userValue = colPeer.number;
        Assert.Equal(new[] { colPeer }, map.CheckValid(4, 4, colPeer.number));
        Assert.Empty(map.CheckValid(4, 4, cell.number));
    }

    [Fact]
    public void Filling_every_cell_with_its_answer_wins_and_a_wrong_value_does_not()
    {
        var map = Level(4, 1);
        var empty = map.cells.Where(c => !c.isShow).ToList();
        Assert.Equal(81 - 26, empty.Count);
        foreach (var c in empty.Skip(1)) c.userValue = c.number;
        Assert.False(map.isWin);
        empty[0].userValue = empty[0].number % 9 + 1;
        Assert.False(map.isWin);
        empty[0].userValue = empty[0].number;
        Assert.True(map.isWin);
    }

    [Fact]
    public void Notes_are_kept_on_empty_cells_and_go_when_the_cell_is_filled()
    {
        var map = Level(1, 0);
        var cell = map.cells.First(c => !c.isShow);
        int updates = 0;
        cell.onCellUpdate = c => updates++;
        cell.AddMarkValue(5); cell.AddMarkValue(2); cell.AddMarkValue(5);
        Assert.Equal(new[] { 5, 2 }, cell.GetMarkValues());
        cell.RemoveMarkValue(5);
        Assert.True(cell.IsValueMarked(2) && !cell.IsValueMarked(5));
        cell.userValue = cell.number;
        Assert.Empty(cell.GetMarkValues());
        cell.AddMarkValue(3);
        Assert.Empty(cell.GetMarkValues());
        Assert.Equal(4, updates);
    }

    [Fact]
    public void Save_and_LoadSave_keep_the_board_values_notes_and_flags()
    {
        var map = Level(2, 2);
        var empties = map.cells.Where(c => !c.isShow).ToList();
        empties[0].userValue = empties[0].number;
        empties[1].AddMarkValue(7); empties[1].AddMarkValue(1);
        map.gotAnswer = true;
        map.helpUseCount = 3;

        var loaded = new Map();
        loaded.LoadSave(Encoding.UTF8.GetString(map.Save()));

        Assert.Equal(81, loaded.cells.Count);
        Assert.True(loaded.gotAnswer);
        Assert.Equal(3, loaded.helpUseCount);
        for (int i = 0; i < 81; i++)
        {
            var a = map.cells[i]; var b = loaded.cells[i];
            Assert.Equal((a.row, a.col, a.number, a.userValue, a.isDefaultShow, a.isShow), (b.row, b.col, b.number, b.userValue, b.isDefaultShow, b.isShow));
            Assert.Equal(a.GetMarkValues(), b.GetMarkValues());
        }
        Assert.Empty(loaded.CheckValid(empties[2].row, empties[2].col, empties[2].number));
    }

    [Fact]
    public void Shipped_levels_are_solved_sudokus_with_fewer_givens_as_the_difficulty_rises()
    {
        int lastGivens = 82;
        for (int hard = 0; hard < 5; hard++)
        {
            var givens = Enumerable.Range(0, 3).Select(sub =>
            {
                var lines = Resources.Load<TextAsset>("Levels/" + hard + "/" + sub).text.Split('\n');
                var map = Level(hard, sub);
                foreach (var c in map.cells)
                {
                    Assert.InRange(c.number, 1, 9);
                    Assert.DoesNotContain(map.cells, p => Peers(p, c) && p.number == c.number);
                    Assert.True(lines[0][c.row * 9 + c.col] == '0' || lines[0][c.row * 9 + c.col] == lines[1][c.row * 9 + c.col]);
                }
                return map.cells.Count(c => c.isDefaultShow);
            }).ToList();
            Assert.True(givens.Max() < lastGivens);
            lastGivens = givens.Min();
        }
    }
}
