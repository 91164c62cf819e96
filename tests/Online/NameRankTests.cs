/*
 * Tests the name dialog that guards the rank, and the level rank list. Opening the rank without a
 * name shows InputNameDialog; the typed name is trimmed, checked by the server and saved, and then
 * the directed view is pushed. Refused names, a missing network and refused or failed uploads each
 * end in a DialogMessage, which Message reads and dismisses. The list test seeds the server with
 * other users' pass counts and checks the order, the texts and the name colours.
 */
using System.Linq;
using System.Security.Cryptography;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameNet;

public class NameRankTests : OnlineScene
{
    void EnterName(string name) { nameDialog.input.text = name; Click(nameDialog.okButton.gameObject); }
    /// <summary>
    /// Only active views are returned, which are the ones shown, in hierarchy order.
    /// </summary>
    string[] Shown() { return stack.GetComponentsInChildren<UIView>().Select(v => v.name).ToArray(); }

    [Fact]
    public void AnAcceptedNameIsSavedAndTheDirectedViewPushed()
    {
        s.menu.GetComponent<RankButton>().OpenRank();
        Assert.Equal("InputNameDialog", current);
        EnterName(" Ann ");
        // NetworkLoading covers the screen while the name is sent.
        Assert.Equal("NetworkLoading", current);
        Assert.True(Wait(() => current == "RankPanel"));
        // " Ann " is stored trimmed.
        Assert.Equal("Ann", UserData.playerName);
        Assert.Equal(new[] { "RankPanel" }, Shown());
    }

    [Fact]
    public void AnEmptyOrRefusedNameShowsItsMessageAndWithoutNetworkTheDialogCloses()
    {
        // Another uid takes "Ben"; typing "ben" is refused, so the check ignores case while the
        // message quotes the typed text.
        Net<CommonResult>(d => PostUpdateName("other", "Ben", d));
        InputNameDialog.directUIView = "DailyMenu";
        // Additive keeps the menu shown under the dialog.
        stack.PushView("InputNameDialog", PushMode.Additive);
        EnterName("   ");
        Assert.Equal("Please enter a name.", Message());
        EnterName("ben");
        Assert.Equal("The name \"ben\" is already used", Message());
        Assert.Equal(new[] { "MenuPanel", "InputNameDialog" }, Shown());
        // After both refusals no name is saved.
        Assert.False(UserData.hasPlayerName);

        stack.PopView();
        Application.internetReachability = NetworkReachability.NotReachable;
        s.menu.GetComponent<RankButton>().OpenRank();
        // With no name and no network, only the message appears and the dialog does not stay open.
        Assert.Equal("No network connection, please try again later.", Message());
        Assert.Equal(new[] { "MenuPanel" }, Shown());
    }

    [Fact]
    public void LevelPageUploadsThePassCountAndTheRankListsItInTheTopThreeColoursWithTheOwnRowMarked()
    {
        UserData.playerName = "Ann";
        // The local player has passed 7 sublevels of difficulty 2, which the page uploads as the
        // player's pass count.
        UserData.SetUnlockSubLevel(2, 7);
        Net<CommonResult>(d => PostUpdateName(UserData.uid, "Ann", d));
        Net<CommonResult>(d => PostUpdateName("b", "Ben", d));
        Net<CommonResult>(d => UploadPass("b", 2, 9, d));
        Net<CommonResult>(d => UploadPass("c", 2, 3, d));
        // The page's private _level picks difficulty 2 for the leaderboard.
        Set(s.menu.GetComponentInChildren<LevelPage>(), "_level", 2);
        Click(s.menu.transform.Find("LevelPage/Leaderboard").gameObject);
        Assert.Equal("RankPanel", current);
        Assert.True(Wait(() => Rows(rankList).Length == 3));
        // Rows read rank, name and count, ordered by count: 9, 7, 3; "c" has no name.
        Assert.Equal(new[] { "1 Ben 9", "2 Ann 7", "3 No name 3" }, Rows(rankList).Select(r => string.Join(" ", r)));
        var names = rankList.GetComponentsInChildren<RankItem>().Select(r => ((Text)Get(r, "_playerName")).color).ToArray();
        // The first and third names use LevelColors[0] and [2], and the player's own second row
        // uses the fixed colour fb8228 instead.
        Assert.Equal(new[] { GameConstant.LevelColors[0], new Color(0xfb / 255f, 0x82 / 255f, 0x28 / 255f), GameConstant.LevelColors[2] }, names);
        Assert.Empty(errors);
    }

    [Fact]
    public void ARefusedOrFailedUploadShowsItsMessageAndLeavesTheRank()
    {
        UserData.playerName = "Ann";
        // With the server on a newly created 1024-bit RSA key, the upload is refused with "Invalid
        // pass count" and the rank does not open.
        StartServer(RSA.Create(1024));
        s.menu.GetComponent<RankButton>().OpenRank();
        Assert.Equal("Invalid pass count", Message());
        Assert.Equal("MenuPanel", current);
        server.Dispose();
        s.menu.GetComponent<RankButton>().OpenRank();
        Assert.Equal("Cannot connect to destination host", Message());
        Assert.Equal("MenuPanel", current);
        // No failed attempt leaves rows in the list.
        Assert.Empty(Rows(rankList));
    }
}
