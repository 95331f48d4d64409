/*
 * Checks how the craft loses lives and what follows: an enemy hitting the craft or its trail,
 * crossing its own trail depending on difficulty, the clock running out, and the game-over panel
 * with and without a video. RamCraft moves a ball into the craft's path, waits for the lives label
 * to change, then parks the ball far away so the reborn craft survives the next 3.5 seconds. Tests
 * read lives from the label, so they compare strings.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeathTests
{
    /// <summary>
    /// BallsBomba derives from Balls, so bombs are skipped; they would make RamCraft's collision
    /// depend on bomb behaviour.
    /// </summary>
    static Balls AnyBall => UnityEngine.Object.FindObjectsOfType<Balls>().First(b => !(b is BallsBomba));

    /// <summary>Takes the craft off the wall (no ball reaches it there) and puts a ball in its
    /// way, then waits for the life to go and the craft to be born again.</summary>
    static void RamCraft()
    {
        var lives = Play.Lives;
        Play.Do("up");
        Play.Seconds(0.5f);
        var p = Play.Craft.transform.position;
        AnyBall.transform.position = new Vector3(p.x, 1, p.z + 1);
        Assert.True(Play.Until(() => Play.Lives != lives, 3));
        // Without this the same ball would still sit where the craft is reborn and could take
        // another life.
        AnyBall.transform.position = new Vector3(50.5f, 1, 30.5f);
        Play.Seconds(3.5f);
    }

    [Fact]
    public void AnEnemyMeetingTheCraftCostsALifeClearsBombsAndTheCraftIsBornAgain()
    {
        Play.Level(1, still: true);
        // Nine seconds of easy level 1 leave exactly one bomb, the level's maximum, so the test
        // can see bombs cleared.
        Play.Seconds(9);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BallsBomba>());

        RamCraft();
        Assert.Equal("2", Play.Lives);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BallsBomba>());
        // The craft is reborn at its start cell, column 32 on the bottom row.
        Assert.Equal(new Vector2Int(32, 0), Play.Board.GetPlayerCurrentXY());
        Play.Do("up");
        Play.Seconds(0.5f);
        Assert.NotEmpty(Play.Craft.Way);
    }

    [Fact]
    public void AnEnemyOnTheTrailDestroysItAndThenTheCraft()
    {
        Play.Level(1, still: true);
        Play.Do("up");
        Play.Seconds(1);
        var cubes = Play.Craft.Way.Select(n => n.WayPointInstance).ToArray();
        // The ball lands on the second trail cube, not on the craft, so the trail is hit first.
        AnyBall.transform.position = cubes[1].transform.position;

        Assert.True(Play.Until(() => Play.Lives == "2", 3));
        Assert.Empty(Play.Craft.Way);
        // Each cube counts as null once destroyed, so every trail cube must be gone.
        Assert.All(cubes, c => Assert.True(c == null));
    }

    [Theory]
    [InlineData(false, "2")]
    [InlineData(true, "3")]
    public void CrossingTheOwnTrailKillsOnHardOnly(bool easy, string lives)
    {
        // The route goes up column 32 to row 10, right to 36, down to row 6, then left to 30,
        // crossing its own upward leg at (32, 6).
        Play.Level(1, easy, still: true);
        Play.Do("up");
        Play.Until(() => Play.Craft.y >= 10, 3);
        Play.Do("right");
        Play.Until(() => Play.Craft.x >= 36, 3);
        Play.Do("down");
        Play.Until(() => Play.Craft.y <= 6, 3);
        Play.Do("left");
        Play.Until(() => Play.Craft.x <= 30, 3);
        Play.Seconds(2);
        // Easy keeps all 3 lives; hard loses one for the crossing.
        Assert.Equal(lives, Play.Lives);
    }

    [Fact]
    public void RunningOutOfTimeReportsTheScoreAndAVideoGoesOn()
    {
        Play.Level(1, still: true);
        Player.Score = 321;
        Player.TimeLeft = 0.5f;
        Assert.True(Play.Until(() => Play.Panels == "GameOverPanel", 2));
        // The score set above is saved under the leaderboard key when time runs out.
        Assert.Equal(321, PlayerPrefs.GetInt("Leaderboard leaderboard_best_score", 0));
        // While a video is offered, the game-over panel has no replay button.
        Assert.Equal("no such button here", Play.Do("click replay"));
        Play.Seconds(10);
        // Ten seconds on the panel bring no new bombs.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BallsBomba>());

        Assert.Null(Play.Do("click video"));
        Play.Frames(2);
        Assert.Equal("none", Play.Panels);
        // Watching the video resumes the level with 4 lives and a fresh 60-second clock.
        Assert.Equal("4", Play.Lives);
        Assert.Equal("60", Play.Craft.TimeText.text);
    }

    [Fact]
    public void WithNoVideoTheLastLifeLostOffersAReplay()
    {
        // This variable makes the ad have no video to offer, so the panel must hide the ads
        // button.
        Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
        try
        {
            Play.Level(1, still: true);
            // Three rams use up all 3 lives.
            for (int i = 0; i < 3; i++)
                RamCraft();
            Assert.True(Play.Until(() => Play.Panels == "GameOverPanel", 2));
            Assert.False(Play.Board.goPanel.adsButton.activeSelf);

            Assert.Null(Play.Do("click replay"));
            Play.Frames(2);
            Assert.Equal("none", Play.Panels);
            Assert.Equal("3", Play.Lives);
        }
        finally
        {
            // Cleared in finally so later tests get a video again even if an assert fails.
            Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
        }
    }
}
