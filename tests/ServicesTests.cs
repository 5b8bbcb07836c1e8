/*
 * Exercises the game's store, rewarded video, quest, leaderboard, achievement and pause
 * notification paths through a Play harness, checking GameControl fields, the open menu and
 * PlayerPrefs. Purchases only land while the static UnityPurchasing.payForTests flag is set. The
 * quest test swaps Console input to script the quest prompt and Console output to capture the
 * achievement text, then restores both.
 */
using System;
using System.IO;
using System.Reflection;
using FyberPlugin;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void PurchasesLandOnlyWhenPaid()
    {
        var play = new Play();
        GameControl game = play.game;
        play.Do("Shop");
        Assert.Equal("Shop", play.OpenMenu);
        Assert.Equal("3000 Stars - $0.99", play.Label("Buy_stars1"));

        // With payForTests still false, neither purchase changes stars or the doubler, and the
        // Shop menu stays open.
        play.Do("Stars1");
        play.Do("Doubler");
        Assert.Equal(0, game.stars);
        Assert.False(game.starDoubler);
        Assert.Equal("Shop", play.OpenMenu);

        // This is a static flag, so the finally block clears it even if an assertion fails and
        // keeps later tests from paying.
        UnityPurchasing.payForTests = true;
        try
        {
            play.Do("Stars1");
            Assert.Equal(3000, game.stars);
            Assert.Equal("Reward", play.OpenMenu);
            play.Do("Stars2");
            // The second pack adds 15000 to the earlier 3000, giving 18000. Restoring stars_250
            // then adds 250, for 18250.
            Assert.Equal(18000, game.stars);
            eIAP.StoreRestore("stars_250");
            Assert.Equal(18250, game.stars);
            play.Do("Doubler");
            Assert.True(game.starDoubler);
            play.Do("NoAds");
            Assert.False(game.adsOn);
            eIAP.StoreRestore("night");
            Assert.Equal("Night", game.currentTheme.name);
            Assert.Equal(1, PlayerPrefs.GetInt("theme_Night"));
        }
        finally
        {
            UnityPurchasing.payForTests = false;
        }

        // Unlocks are saved.
        play = new Play(fresh: false);
        // A Play built with fresh: false must still see the doubler, ad removal and star total
        // from before.
        Assert.True(play.game.starDoubler);
        Assert.False(play.game.adsOn);
        Assert.Equal(18250, play.game.stars);
    }

    [Fact]
    public void RewardedVideoGivesStars()
    {
        var play = new Play();
        play.Do("VideoShow");
        Assert.Equal("Reward", play.OpenMenu);
        play.Do("Collect");
        // One collect without the doubler gives 50 stars.
        Assert.Equal(50, play.game.stars);
        Assert.Equal("Main", play.OpenMenu);

        // With the doubler restored, the next reward is 100, which takes the total from 50 to 150.
        eIAP.StoreRestore("com.elvonia.dots.doubler");
        play.Do("VideoShow");
        play.Do("Collect");
        Assert.Equal(150, play.game.stars);

        // Before the ad network has started, the video fails and gives nothing.
        typeof(AdNetwork).GetField("started", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        play.Do("VideoShow");
        Assert.Equal("Main", play.OpenMenu);
        Assert.Equal(150, play.game.stars);
    }

    [Fact]
    public void QuestsLeaderboardsAndAchievements()
    {
        // The callback seeds PlayerPrefs with a best score of 42 and the hard game mode, so the
        // leaderboard read below is the hard one.
        var play = new Play(() => { PlayerPrefs.SetInt("bestScore", 42); PlayerPrefs.SetString("gamemode", "hard"); });
        GameControl game = play.game;
        // The current Console streams are kept so that the finally block can put them back after
        // the test redirects them.
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        try
        {
            // The quest's first word names the theme it plays in.
            Console.SetIn(new StringReader("accept 1\n"));
            play.Do("ShowQuests");
            Assert.Equal("Candy", game.currentTheme.name);

            game.StartGame();
            game.score = 130;
            game.GameOver();

            string best = null;
            // The callback has to run before the assertion, because best is read on the next line.
            Social.LoadScores("YOUR_LEADERBOARD_HARD_ID", scores => best = scores[0].formattedValue);
            Assert.Equal("130", best);
            var shown = new StringWriter();
            Console.SetOut(shown);
            play.Do("ShowAchievements");
            Console.SetOut(output);
            // A score of 130 toward 500 is 26%.
            Assert.Contains("YOUR_ACHIEVEMENT_SCORE_500_ID: 26%", shown.ToString());

            // After waiting 2.1 seconds, claiming quest 1 opens Reward. Collecting then gives 250
            // stars and clears canCollect.
            play.Wait(2.1f);
            Console.SetIn(new StringReader("claim 1\n"));
            play.Do("ShowQuests");
            Assert.Equal("Reward", play.OpenMenu);
            play.Do("Collect");
            Assert.Equal(250, game.stars);
            Assert.False(eQuests.canCollect);
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
    }

    [Fact]
    public void PausingSchedulesTheGiftNotifications()
    {
        new Play();
        // Pausing schedules two notifications. The first is at 08:48 tomorrow, which is 8.8 hours
        // past midnight, and the second comes seven days later. Unpausing empties the list.
        Host.Broadcast("OnApplicationPause", true);
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        Assert.Equal("Your free stars are ready!", NotificationManager.Scheduled[0].title);
        Assert.Equal(DateTime.Today.AddDays(1).AddHours(8.8), NotificationManager.Scheduled[0].time, TimeSpan.FromSeconds(2));
        Assert.Equal(TimeSpan.FromDays(7), NotificationManager.Scheduled[1].delay - NotificationManager.Scheduled[0].delay);
        Host.Broadcast("OnApplicationPause", false);
        Assert.Empty(NotificationManager.Scheduled);
    }
}
