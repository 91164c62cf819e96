// iRate as the game uses it: ApplicationView.Awake sets the thresholds, EndDialog asks and prompts. Launch() is a
// fresh start of the app (one use); the dialog's buttons are tapped on the Android stand-in.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class iRateTests : EngineTest
{
    public iRateTests()
    {
        RuntimeHelpers.RunClassConstructor(typeof(iRateAndroid).TypeHandle);
        PlayerPrefs.DeleteAll();
        UI("Main", null, typeof(CanvasScaler), typeof(ApplicationView));
    }

    static void Launch() { Relaunch.Statics(typeof(iRateAndroid)); }

    static AlertDialog Prompt()
    {
        iRate.PromptForRating();
        Assert.True(AndroidDevice.dialog.isShowing);
        Assert.False(iRate.shouldPromptForRating);
        return AndroidDevice.dialog;
    }

    static void Tap(AlertDialog d, int which)
    {
        d.Tap(which);
        Assert.True(SpinWait.SpinUntil(() => !d.isShowing, 5000));
    }

    static void PromptedHoursAgo(double hours) { PlayerPrefs.SetString("iRate_promptDate", DateTime.Now.AddHours(-hours).ToBinary().ToString()); }

    [Fact]
    public void The_second_use_prompts_with_the_localized_dialog_and_Rate_opens_the_store_once()
    {
        Launch();
        Assert.False(iRate.shouldPromptForRating);
        Launch();
        Assert.True(iRate.shouldPromptForRating);
        var d = Prompt();
        Assert.Equal("Rate Daily Sudoku", d.title);
        Assert.StartsWith("If you enjoy playing Daily Sudoku, would you mind", d.message);
        Assert.Equal(new[] { "Rate It Now", "No, Thanks", "Remind Me Later" }, new[] { AlertDialog.BUTTON_POSITIVE, AlertDialog.BUTTON_NEGATIVE, AlertDialog.BUTTON_NEUTRAL }.Select(d.ButtonText));
        Tap(d, AlertDialog.BUTTON_POSITIVE);
        Assert.Equal("market://details?id=com.example.sudoku", Application.openedUrls.Single());
        Launch(); Launch();
        PromptedHoursAgo(48);
        Assert.False(iRate.shouldPromptForRating);
        Assert.Empty(errors);
    }

    [Fact]
    public void Remind_waits_a_day_and_two_uses_and_Cancel_never_asks_again()
    {
        Launch(); Launch();
        Tap(Prompt(), AlertDialog.BUTTON_NEUTRAL);
        Launch();
        PromptedHoursAgo(30);
        Assert.False(iRate.shouldPromptForRating);
        Launch();
        PromptedHoursAgo(23);
        Assert.False(iRate.shouldPromptForRating);
        PromptedHoursAgo(30);
        Assert.True(iRate.shouldPromptForRating);
        Tap(Prompt(), AlertDialog.BUTTON_NEGATIVE);
        Launch(); Launch();
        PromptedHoursAgo(48);
        Assert.False(iRate.shouldPromptForRating);
        Assert.Empty(Application.openedUrls);
    }
}
