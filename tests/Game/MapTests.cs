using System.Linq;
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
}
