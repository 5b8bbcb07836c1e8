using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    static string Ago(double hours) { return DateTime.Now.AddHours(-hours).ToString("yyyyMMddHHmmss"); }

    [Fact]
    public void TranslationFileFormatAndLanguageChoice()
    {
        new Play();
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Translations", "German.txt");
        File.WriteAllText(file, "/* title = comment */\ntitle = \"Hallo\"\nWelt\nsum = 1 = 2\ntitle = Zweiter\nSave_File = Speichern");
        try
        {
            eTranslate.ChangeLanguage("German");
            // A line without '=' continues the value above; one with more than one '=' is a key of its own.
            Assert.Equal("Hallo\nWelt", eTranslate.Translate("title"));
            Assert.Equal("Speichern", eTranslate.Translate("Save_File"));
            Assert.Equal("Not There", eTranslate.Translate("Not_There"));
        }
        finally
        {
            File.Delete(file);
        }
        // A language without a file, or not in the list, falls back to English.
        eTranslate.ChangeLanguage("Spanish");
        Assert.Equal("Play", eTranslate.Translate("play"));
        eTranslate.ChangeLanguage("Klingon");
        Assert.Equal("Play", eTranslate.Translate("play"));

        // A saved choice holds while the device language stays; a new device language wins.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            eTranslate.ChangeLanguage("French");
            eTranslate.Initialize();
            Assert.Equal("Jouer", eTranslate.Translate("play"));
            CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
            eTranslate.Initialize();
            Assert.Equal("Play", eTranslate.Translate("play"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void TrackerCountersSurviveARestart()
    {
        var play = new Play();
        play.game.StartGame();
        play.game.score = 12;
        play.game.GameOver();
        eTracker.IncrInt("unsaved", 1);

        new Play(fresh: false);
        Assert.Equal(1, eTracker.GetInt("games_started"));
        Assert.Equal(12, eTracker.GetInt("dots_joined"));
        Assert.Equal(0, eTracker.GetInt("unsaved"));
    }

    [Fact]
    public void GiftDayAndHourRules()
    {
        // First start: the daily gift is ready at once, the hourly one in an hour.
        new Play();
        Assert.True(eGift.dayReady);
        Assert.Equal(1, eGift.day);
        Assert.NotEqual("00:00", eGift.SecondsUntilHourBonusReady());
        Assert.Equal(1, eGift.BonusesReady());
        eGift.RedeemBonus("hour");
        Assert.NotEqual("00:00", eGift.SecondsUntilHourBonusReady());

        eGift.RedeemBonus("day");
        Assert.Equal(2, eGift.day);
        Assert.Equal(0, eGift.BonusesReady());

        // The next day the streak goes on; a day missed starts it again, ready at once.
        PlayerPrefs.SetString("dayStartDate", DateTime.Today.AddDays(-1).ToString("yyyyMMddHHmmss"));
        eGift.Initialize();
        Assert.True(eGift.dayReady);
        Assert.Equal(2, eGift.day);
        PlayerPrefs.SetString("dayStartDate", DateTime.Today.AddDays(-2).ToString("yyyyMMddHHmmss"));
        eGift.Initialize();
        Assert.True(eGift.dayReady);
        Assert.Equal(1, eGift.day);

        // An hour after the last hourly gift the next is ready; taking it starts the hour again.
        PlayerPrefs.SetString("timeOfLastHourBonus", Ago(1.01));
        eGift.Initialize();
        Assert.Equal("00:00", eGift.SecondsUntilHourBonusReady());
        Assert.Equal(2, eGift.BonusesReady());
        eGift.RedeemBonus("hour");
        Assert.NotEqual("00:00", eGift.SecondsUntilHourBonusReady());
    }
}
