using System;
using System.Collections.Generic;
using System.IO;
using ULocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : EngineTest
{
    readonly List<string> _asked = new List<string>();

    // ApplicationView's loader: "Chinese.csv" is read from Resources/StringRes/Chinese.
    TextAsset LoadLocalization(string path)
    {
        _asked.Add(path);
        return Resources.Load<TextAsset>("StringRes/" + Path.GetFileNameWithoutExtension(path));
    }

    static Text Label(params Type[] components)
    {
        var go = UI("Label", null, typeof(Text));
        go.SetActive(false);
        foreach (var c in components) go.AddComponent(c);
        return go.GetComponent<Text>();
    }

    [Fact]
    public void TheDefaultModuleFallsBackToEnglishAndFeedsEveryReader()
    {
        // As ApplicationView.Awake loads it for a Japanese system.
        string lan = SystemLanguage.Japanese.ToString();
        Localize.Load("default", "csv", lan, new[] { lan + "_Auto", "English" }, LoadLocalization,
            new Dictionary<string, string> { { "Japanese", "Chinese" }, { "Korean", "Chinese" } });
        Assert.Equal(new[] { "Chinese.csv", "Japanese_Auto.csv", "English.csv" }, _asked);
        Assert.True(Localize.ExistModule("default"));

        Assert.Equal("Medium", StringConfig.GetString("level2"));
        Assert.Equal("Day 12", Localize.GetValue("dayIndex", 12));
        Assert.Equal("More\nGames", Localize.GetValue("moregames"));
        var translated = Label(typeof(Translator));
        translated.GetComponent<Translator>().key = "win";
        translated.gameObject.SetActive(true);
        Assert.Equal("Solved!", translated.text);
        var localized = Label(typeof(LocalizeUIText));
        Set(localized.GetComponent<LocalizeUIText>(), "_key", "time");
        localized.gameObject.SetActive(true);
        Frames(1);
        Assert.Equal("Time", localized.text);

        Assert.Equal("noSuchKey", Localize.GetValue("noSuchKey"));
        Assert.Null(StringConfig.GetString("noSuchKey"));
        Assert.Empty(errors);
    }

    [Fact]
    public void EachReaderFindsKeysThroughTheFallbackTables()
    {
        var tables = new Dictionary<string, string>
        {
            { "French.csv", "win,Gagné\r\ntip,\"Un, \"\"deux\"\"\nou {0}\"\r\n" },
            { "English.csv", "win,Won\ndraw,Drawn\n" },
        };
        Localize.Load("game", "csv", "French", new[] { "English" }, p => tables.ContainsKey(p) ? new TextAsset(tables[p]) : null, null);
        Assert.Equal("Gagné", Localize.GetValueFromModule("game", "win"));
        Assert.Equal("Drawn", Localize.GetModule("game").Get("draw"));
        Assert.Null(Localize.GetValueFromModule("nowhere", "win"));

        var label = Label(typeof(LocalizeUIText)).GetComponent<LocalizeUIText>();
        label.Set("game", "tip", "trois");
        Assert.Equal("Un, \"deux\"\nou trois", label.GetComponent<Text>().text);
        label.Set("draw");
        Assert.Equal("Drawn", label.GetComponent<Text>().text);
        label.Set("game", "missing");
        label.Set("missing");
        Assert.Equal("Drawn", label.GetComponent<Text>().text);
        Assert.Equal("missing", label.key);

        Assert.Throws<ArgumentException>(() => Localize.Load("other", "xml", "English", new string[0], p => null, null));
        Assert.False(Localize.ExistModule("other"));
    }
}
