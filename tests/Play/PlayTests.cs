using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : AdsTest
{
    readonly GameScene.Main s;

    public PlayTests() { s = GameScene.Build(); }

    void Play(int hard, int sub)
    {
        UserData.currentHardLevel = hard;
        GameController.StartLevel(sub);
        s.stack.PushView("GamePanel");
        Seconds(1);
    }

    void Select(Map.Cell c) { Click(s.Cell(c.row, c.col).gameObject); }

    [Fact]
    public void Playing_a_level_selects_tries_digits_takes_notes_and_wins()
    {
        Play(0, 0);
        var map = GameController.map;
        Assert.Equal("Beginner-1", s.game.level.text);
        Seconds(2);
        Assert.Equal(3, UserData.currentCostTime);
        Assert.Equal("00:03", s.game.time.text.text);

        var empty = map.cells.Where(c => !c.isShow).ToList();
        var cell = empty[0];
        var view = s.Cell(cell.row, cell.col);
        Select(cell);
        Assert.Same(cell, NumberSelector.selectedCell);
        Assert.Same(view.selectedCell, view.GetComponent<Image>().sprite);

        var peer = map.cells.First(c => c.isShow && c.row == cell.row);
        Click(s.pad[peer.userValue].gameObject);
        Assert.False(s.pad[peer.userValue].gameObject.activeSelf);
        Assert.True(s.tryer.gameObject.activeSelf);
        Seconds(0.5f);
        Assert.Equal(0, cell.userValue);
        Assert.True(s.tryer.transform.localRotation != Quaternion.identity);
        var flash = s.Cell(peer.row, peer.col).GetComponent<Image>().color;
        Assert.True(flash.r == 1 && flash.g < 0.9f);
        Seconds(0.9f);
        Assert.False(s.tryer.gameObject.activeSelf);
        Assert.True(s.pad[peer.userValue].gameObject.activeSelf);

        Click(s.pad[cell.number].gameObject);
        Assert.Equal(0, cell.userValue);
        Seconds(0.4f);
        Assert.Equal(cell.number, cell.userValue);
        Assert.Equal(cell.number.ToString(), ((Text)Get(view, "_number")).text);

        var other = empty[1];
        Select(other);
        Click(s.mark.gameObject);
        Assert.True(GameController.markMode);
        Click(s.pad[3].gameObject); Click(s.pad[5].gameObject); Click(s.pad[3].gameObject);
        Assert.Equal(new[] { 5 }, other.GetMarkValues());
        var tips = (Text[])Get(s.Cell(other.row, other.col), "_tipNumbers");
        Assert.True(tips[4].gameObject.activeSelf && !tips[2].gameObject.activeSelf);
        Click(s.pad[0].gameObject);
        Assert.Empty(other.GetMarkValues());
        Click(s.mark.gameObject);

        foreach (var c in empty.Skip(2)) c.userValue = c.number;
        Select(other);
        Click(s.pad[other.number].gameObject);
        Seconds(0.4f);
        Assert.Equal("EndDialog", s.stack.currentView.name);
        Assert.Equal(UserData.currentCostTime, UserData.GetBestTime(0, 0));
        Assert.Equal(3, UserData.GetStarCount(0, 0));
        Assert.Equal(130, UserData.gold);
        Assert.Empty(errors);
    }
}
