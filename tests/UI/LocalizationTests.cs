/*
 * Loads string tables into named Localize modules and checks lookups through Localize,
 * StringConfig, Translator and LocalizeUIText. Load takes a module name, a file extension, a
 * language, a fallback chain, a loader and a language remap; the second test records each path the
 * loader is asked for.
 */
using System;
using System.Collections.Generic;
using ULocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : EngineTest
{
    readonly List<string> _asked = new List<string>();

    static Text Label(params Type[] components)
    {
        var go = UI("Label", null, typeof(Text));
        // Left inactive so the key can be set before the text component is enabled.
        go.SetActive(false);
        foreach (var c in components) go.AddComponent(c);
        return go.GetComponent<Text>();
    }

    [Fact]
    public void TheDefaultModuleFeedsEveryReader()
    {
        // Loaded as ApplicationView.Awake loads it on a Japanese system: the Chinese table, then
        // Japanese_Auto, then English; only English ships.
        if (!Localize.ExistModule("default"))
            Localize.Load("default", "csv", "Japanese", new[] { "Japanese_Auto", "English" },
                p => Resources.Load<TextAsset>("StringRes/" + System.IO.Path.GetFileNameWithoutExtension(p)),
                new Dictionary<string, string> { { "Japanese", "Chinese" } });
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
        // A missing key comes back as the key itself from GetValue but as null from StringConfig.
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
        Localize.Load("game", "csv", "ChineseSimplified", new[] { "French", "English" }, p => { _asked.Add(p); return tables.ContainsKey(p) ? new TextAsset(tables[p]) : null; },
            new Dictionary<string, string> { { "ChineseSimplified", "Chinese" } });
        // The language is remapped from ChineseSimplified to Chinese, then the fallbacks follow,
        // each with the .csv extension; Chinese.csv finds no table and the loader returns null.
        Assert.Equal(new[] { "Chinese.csv", "French.csv", "English.csv" }, _asked);
        // French comes before English, so "win" resolves from French, while "draw" exists only in
        // English.
        Assert.Equal("Gagné", Localize.GetValueFromModule("game", "win"));
        Assert.Equal("Drawn", Localize.GetModule("game").Get("draw"));
        Assert.Null(Localize.GetValueFromModule("nowhere", "win"));

        var label = Label(typeof(LocalizeUIText)).GetComponent<LocalizeUIText>();
        label.Set("game", "tip", "trois");
        Assert.Equal("Un, \"deux\"\nou trois", label.GetComponent<Text>().text);
        label.Set("draw");
        Assert.Equal("Drawn", label.GetComponent<Text>().text);
        // Keys found in no table leave the text as it was, though the label's key still changes.
        label.Set("game", "missing");
        label.Set("missing");
        Assert.Equal("Drawn", label.GetComponent<Text>().text);
        Assert.Equal("missing", label.key);

        // An "xml" extension is rejected with ArgumentException, and no module is registered.
        Assert.Throws<ArgumentException>(() => Localize.Load("other", "xml", "English", new string[0], p => null, null));
        Assert.False(Localize.ExistModule("other"));
    }
}
