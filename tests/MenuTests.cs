/*
 * Drives the menus through Play, which rebuilds the scene for each test, can seed or keep the
 * saves, presses menu actions, waits game time and reads labels by object name. Each test checks
 * one feature from the player's side. A second Play with fresh set to false reads back what the
 * first one saved, which shows that a choice survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartUpShowsTheMainMenu()
    {
        // The setup runs after the saves are cleared, so a best score of 42 stands for a returning
        // player, who starts in classic.
        var play = new Play(() => PlayerPrefs.SetInt("bestScore", 42));
        Assert.Equal("Main", play.OpenMenu);
        Assert.EndsWith(" v" + play.game.version, play.Label("Version"));
        Assert.Equal("42", play.Label("BestScore"));
        Assert.Equal("Classic", play.Label("Mode"));
        Assert.Equal("Game Mode: Classic", play.Label("GameModeText"));

        // A new player starts in easy.
        play = new Play();
        Assert.Equal("Easy", play.Label("Mode"));
        Assert.Equal("0", play.Label("BestScore"));
    }

    [Fact]
    public void EachModeHasItsOwnBestScoreAndSpeed()
    {
        var play = new Play(() => { PlayerPrefs.SetInt("bestScore", 42); PlayerPrefs.SetInt("bestScorehard", 7); });
        // ToggleMode goes from classic to hard, then easy, then back to classic, as the labels
        // after each of its three calls show.
        play.game.ToggleMode();
        Assert.Equal("Hard", play.Label("Mode"));
        Assert.Equal("7", play.Label("BestScore"));
        Assert.Equal("Game Mode: Hard", play.Label("GameModeText"));
        play.game.StartGame();
        Assert.Equal(1.875f, play.game.speed, 3);
        play.game.GameOver();

        play.game.ToggleMode();
        Assert.Equal("Easy", play.Label("Mode"));
        play.game.StartGame();
        Assert.Equal(0.5f, play.game.speed, 3);   // a new easy player gets the tutorial
        play.game.GameOver();
        play.game.ToggleMode();
        // Back in classic the label again shows the bestScore save, so each mode reads its own
        // key.
        Assert.Equal("42", play.Label("BestScore"));

        // The mode is saved.
        Assert.Equal("classic", new Play(fresh: false).game.mode);
    }

    [Fact]
    public void AFullBonusMeterPlaysABonusRound()
    {
        var play = new Play(() => PlayerPrefs.SetInt("bestScore", 42));
        GameControl game = play.game;
        Image bar = GameObject.Find("BonusBar").GetComponent<Image>();
        game.StartGame();
        game.score = 50;
        game.GameOver();
        // The meter adds up over rounds: 50 points give half, and 60 more fill it, reading 1 and
        // not more.
        Assert.Equal(0.5f, game.bonus, 3);
        // Bar and notice are read only after a wait, which gives the menu time to follow the
        // meter.
        play.Wait(5);
        Assert.Equal(0.5f, bar.fillAmount, 3);
        Assert.NotNull(GameObject.Find("BonusNotReady"));

        game.StartGame();
        game.score = 60;
        game.GameOver();
        play.Wait(5);
        Assert.Equal(1f, game.bonus);
        Assert.Equal(1f, bar.fillAmount);
        Assert.NotNull(GameObject.Find("BonusReady"));
        // While a bonus round is ready, the mode button is not shown.
        Assert.Null(GameObject.Find("Mode"));

        // With a full meter, StartGame plays the bonus round instead of the chosen mode.
        // Afterwards the meter is empty and classic is back.
        game.StartGame();
        Assert.Equal("bonus", game.mode);
        Assert.Equal(1.875f, game.speed, 3);
        game.score = 5;
        game.GameOver();
        play.Wait(2.1f);
        Assert.Equal(0f, game.bonus);
        Assert.Equal("classic", game.mode);
        // Each bonus round makes the next slower to earn.
        Assert.Equal(200f, PlayerPrefs.GetFloat("bonusDivisor"));
    }

    [Fact]
    public void ThemesAreBoughtWithStars()
    {
        var play = new Play();
        GameControl game = play.game;
        play.Do("Themes");
        Theme night = play.Find<Theme>("Night");
        // A locked theme shows its price. With no stars, SetTheme leaves the shop open and the
        // theme unchanged.
        Assert.Equal("50", night.locked.GetComponentInChildren<Text>().text);
        night.SetTheme();
        Assert.Equal("Shop", play.OpenMenu);
        Assert.Equal("Default", game.currentTheme.name);

        game.AddStars(60);
        night.SetTheme();
        // 60 stars less the price of 50 leave 10. The bought theme sets music, dot colour and
        // background gradient, and closes the shop.
        Assert.Equal(10, game.stars);
        Assert.Equal("Night", game.currentTheme.name);
        Assert.Equal(night.music, game.music.clip);
        Assert.Equal(night.dotColor, game.dotColor);
        Assert.Equal(night.gradientColor, GameObject.Find("Background").GetComponent<MeshFilter>().mesh.colors[0]);
        Assert.Equal("Main", play.OpenMenu);
        Assert.Equal("Night", new Play(fresh: false).game.currentTheme.name);
    }

    [Fact]
    public void HourlyAndDailyGifts()
    {
        // A last hourly gift two hours ago, plus the first daily gift, makes the badge read 2.
        var play = new Play(() => PlayerPrefs.SetString("timeOfLastHourBonus", DateTime.Now.AddHours(-2).ToString("yyyyMMddHHmmss")));
        play.Wait(0.2f);
        Assert.Equal("2", play.Label("GiftBadge"));
        play.Do("Gifts");
        play.Wait(0.2f);
        Assert.Equal("Free!", play.Find<GiftCollect>("Hourly").mainLabel.text);
        // Day2 is not due yet, so collecting it keeps the gifts menu open, while Day1 opens the
        // reward screen.
        play.Find<GiftCollect>("Day2").Collect();
        Assert.Equal("Gifts", play.OpenMenu);

        play.Find<GiftCollect>("Day1").Collect();
        Assert.Equal("Reward", play.OpenMenu);
        play.Wait(1.1f);
        play.Do("Collect");
        play.Wait(1.1f);
        Assert.Equal("1", play.Label("GiftBadge"));
        play.Do("Gifts");
        play.Wait(1.1f);
        play.Find<GiftCollect>("Hourly").Collect();
        play.Wait(1.1f);
        play.Do("Collect");
        // The daily and hourly gifts together bring the stars to 20, and with none left ready the
        // badge goes away.
        Assert.Equal(20, play.game.stars);
        play.Wait(1.1f);
        Assert.Null(GameObject.Find("GiftBadge"));
        play.Do("Gifts");
        play.Wait(0.2f);
        Assert.True(play.Find<GiftCollect>("Day1").checkmark.activeSelf);
        // The hourly timer restarted on collection, so it shows a full hour or just under.
        Assert.Matches("^(60:00|59:..)$", play.Find<GiftCollect>("Hourly").mainLabel.text);
    }

    [Fact]
    public void SoundMusicSpeedAndBatterySaverAreKept()
    {
        var play = new Play();
        play.Do("Settings");
        play.Do("Sound");
        play.Do("MusicSpeed");
        play.Find<BatterySaver>("BatterySaver").ToggleBattery();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1f, play.Find<BatterySaver>("BatterySaver").soundImage.color.a);

        play = new Play(fresh: false);
        Assert.False(play.game.soundOn);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(play.game.adjustMusicSpeed);
        Assert.True(play.game.batterySaver);
        play.Do("Settings");
        play.Wait(0.2f);
        Assert.Equal("sound_off", play.Find<Sound>("Sound").soundImage.sprite.name);
        // Music speed, now off, is drawn at alpha 0.2, while the battery saver, which is on, is
        // drawn at 1.
        Assert.Equal(0.2f, play.Find<MusicSpeed>("MusicSpeed").soundImage.color.a);
        play.Do("Sound");
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void LanguageChanges()
    {
        var play = new Play();
        play.Do("Settings");
        play.Wait(1.1f);
        play.Find<Language>("French").ChangeLanguage();
        play.Do("Main");
        Assert.Equal("Jouer", play.Label("Start"));
        Assert.Equal("Mode de jeu: Facile", play.Label("GameModeText"));
        Assert.Equal("Jouer", new Play(fresh: false).Label("Start"));
    }

    [Fact]
    public void TheBackKey()
    {
        var play = new Play();
        play.Do("Settings");
        // Escape is read on the next frame. From settings it returns to the main menu.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(1f / 60);
        Assert.Equal("Main", play.OpenMenu);

        play.Do("Start");
        play.Wait(1.1f);
        // During a round, Escape neither leaves the game screen nor asks to quit. About two
        // seconds after game over the main menu is back, and there it asks to quit.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(1f / 60);
        Assert.Equal("Game", play.OpenMenu);
        Assert.False(Host.QuitRequested);

        play.game.GameOver();
        play.Wait(2.1f);
        Host.PressKey(KeyCode.Escape);
        Host.Frame(1f / 60);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SharingWritesAPictureOfTheScreen()
    {
        var play = new Play();
        // Old pictures are deleted first so that Single finds the one that Share writes.
        foreach (string old in Directory.GetFiles(Application.persistentDataPath, "*.png")) File.Delete(old);
        play.Do("Start");
        play.Wait(3.1f);
        play.game.GameOver();
        play.game.Share();
        byte[] png = File.ReadAllBytes(Directory.GetFiles(Application.persistentDataPath, "*.png").Single());
        // The first bytes are the start of the PNG signature, and bytes 16 to 23 are the header's
        // width and height, which fixes the picture's size.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
    }

    [Fact]
    public void TheRatingPromptComesAfterABigReward()
    {
        var play = new Play(() => PlayerPrefs.SetInt("bestScore", 42));
        GameControl game = play.game;
        game.StartGame();
        game.score = 60;
        game.GameOver();
        play.Wait(2.1f);
        // A claim of 20 makes Collect open the rating prompt. Once the game is rated, the same
        // claim leads straight back to the main menu.
        game.ClaimReward(20);
        play.Do("Collect");
        Assert.Equal("Rating", play.OpenMenu);
        play.Do("ReviewYes");
        Assert.Equal("Main", play.OpenMenu);
        Assert.True(eRating.IsRated());

        game.ClaimReward(20);
        play.Do("Collect");
        Assert.Equal("Main", play.OpenMenu);
    }
}
