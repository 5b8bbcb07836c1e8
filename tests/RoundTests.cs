using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    // A player past the tutorial, in classic mode (an old save's best score of 10).
    static Play Player() { return new Play(() => PlayerPrefs.SetInt("bestScore", 10)); }

    [Fact]
    public void ARoundPlayedByTouch()
    {
        Play play = Player();
        play.Do("Start");
        Assert.Equal("Game", play.OpenMenu);
        Assert.Equal(1.2f, play.game.speed, 3);

        while (play.game.stars == 0)
        {
            Assert.Equal("playing", play.game.state);
            play.JoinGoodDot();
        }
        Assert.Equal(1, play.game.stars);
        int score = play.game.score;
        Assert.True(score >= 25);

        play.Touch(play.BadDot());
        Assert.Equal("menu", play.game.state);
        Assert.Equal("touch", play.game.deathType);
        Assert.Equal(score, PlayerPrefs.GetInt("bestScoreclassic"));
        play.Wait(1.9f);
        Assert.Equal("Game", play.OpenMenu);
        play.Wait(0.2f);
        Assert.Equal("Main", play.OpenMenu);
        Assert.Equal(score.ToString(), play.Label("BestScore"));
    }

    [Fact]
    public void ANewPlayerGetsTheTutorial()
    {
        var play = new Play();
        play.Do("Start");
        Assert.Equal("easy", play.game.mode);
        Assert.Equal(0.5f, play.game.speed, 3);
        Transform hand = GameObject.Find("Hand").transform;
        GameObject handImage = hand.GetComponent<Hand>().hand;
        for (int frame = 0; !handImage.activeSelf && frame < 600; frame++) Host.Frame(1f / 60);

        // The hand points at the first dot; no dot is bad until the tutorial's three are joined.
        play.Touch(play.game.GetComponentsInChildren<Dot>().Single(d => d.transform.position == hand.position));
        play.JoinGoodDot();
        play.JoinGoodDot();
        Assert.All(play.game.GetComponentsInChildren<Dot>(), d => Assert.NotEqual("bad", d.type));
        Assert.False(handImage.activeSelf);
        play.Wait(3);
        Assert.True(play.game.speed > 0.9f);
        Assert.Equal("playing", play.game.state);
    }

    [Fact]
    public void DotAndLineRules()
    {
        Play play = Player();
        GameControl game = play.game;
        game.StartGame();
        play.StopColumns();

        // A star comes once the score reaches showStarScore, the next 75 points on; no bad dot
        // before three are joined.
        game.score = 25;
        Assert.Equal("star", play.Spawn(-2.19f, 2, 0.9f).type);
        Assert.Equal(100, game.showStarScore);
        Assert.Equal("dot", play.Spawn(-0.73f, 2, 0.9f).type);
        game.score = 2;
        Assert.Equal("dot", play.Spawn(0.73f, 2, 0.1f).type);
        game.score = 3;
        Assert.Equal("bad", play.Spawn(2.19f, 2, 0.1f).type);

        // A missed dot that is not the line's end ends nothing and goes back to the pool; line
        // dots fallen off are released oldest first while the line's end is on screen.
        game.StartGame();
        play.StopColumns();
        Dot[] line = { play.Spawn(-2.19f, -4, 0.9f), play.Spawn(-0.73f, -3, 0.9f), play.Spawn(0.73f, -2, 0.9f), play.Spawn(2.19f, 5, 0.9f) };
        foreach (Dot dot in line) play.Touch(dot);
        Dot missed = play.Spawn(0, -5, 0.9f);
        play.Wait(2);
        Assert.Equal("playing", game.state);
        Assert.False(missed.gameObject.activeSelf);
        Assert.False(line[0].gameObject.activeSelf);
        Assert.False(line[1].gameObject.activeSelf);
        Assert.True(line[2].gameObject.activeSelf);
        Assert.Equal(4, game.score);

        // A joined dot past the bottom keeps falling while the line holds it.
        Assert.Equal("offscreen", line[2].state);
        float fallen = line[2].transform.position.y;
        play.Wait(0.5f);
        Assert.True(line[2].transform.position.y < fallen);

        // The line's end falling off the screen ends the round.
        play.Wait(3);
        Assert.Equal("menu", game.state);
        Assert.Equal("fall", game.deathType);

        // A line drawn across a bad dot ends the round.
        game.StartGame();
        play.StopColumns();
        game.score = 3;
        Dot left = play.Spawn(-2.19f, 0, 0.9f);
        play.Spawn(-0.73f, 0, 0.1f);
        Dot right = play.Spawn(0.73f, 0, 0.9f);
        play.Touch(left);
        play.Touch(right);
        play.Wait(0.5f);
        Assert.Equal("menu", game.state);
        Assert.Equal("line", game.deathType);

        // With the star doubler, a star dot still counts as no plain dot joined.
        game.starDoubler = true;
        game.StartGame();
        play.StopColumns();
        game.showStarScore = 0;
        int joined = eTracker.GetInt("dots_joined");
        play.Touch(play.Spawn(0, 0, 0.9f));
        game.GameOver();
        Assert.Equal(1, game.score);
        Assert.Equal(joined, eTracker.GetInt("dots_joined"));
    }
}
