/*
 * Checks level rules: the walls, enemy counts and settings that level 50 loads for each
 * difficulty, the cap on bombs, balls bouncing off each other, and how reached-level progress is
 * saved. Count matches exact types, so each enemy kind is counted once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RuleTests
{
    static int Count<T>() where T : Balls => Object.FindObjectsOfType<T>().Count(b => b.GetType() == typeof(T));

    [Theory]
    [InlineData(true, 1, 7, 4, 1)]
    [InlineData(false, 3, 8, 5, 2)]
    public void ALevelLoadsItsWallsAndEnemiesForTheDifficulty(bool easy, int maxBombs, int balls, int heavy, int harvesters)
    {
        Play.Level(50, easy);

        Assert.Equal(maxBombs, BaseMap.Settings.MaxBombs);
        // Crossing the own trail is allowed on easy only.
        Assert.Equal(!easy, BaseMap.Settings.PossibleCrossWay == false);
        Assert.Equal(BaseMap.CM_FILLED, Play.Board.Grid[2, 20]);
        Assert.Equal(BaseMap.CM_FILLED, Play.Board.Grid[40, 45]);
        Assert.Equal(BaseMap.CM_EMPTY, Play.Board.Grid[3, 3]);
        Assert.Equal(balls, Count<Balls>());
        Assert.Equal(heavy, Count<BallsHeavy>());
        Assert.Equal(harvesters, Count<Harvester>());
        Assert.Equal("LEVEL: 50", Play.Board.LevText.text);
    }

    [Fact]
    public void NoMoreThanMaxBombsBombsExist()
    {
        Play.Level(1);
        int most = 0;
        // Samples once a second for 22 seconds and keeps the highest bomb count seen.
        for (int s = 0; s < 22; s++)
        {
            Play.Seconds(1);
            most = System.Math.Max(most, Count<BallsBomba>());
        }
        Assert.Equal(1, most);
    }

    [Fact]
    public void TwoBallsBounceOffEachOther()
    {
        Play.Level(1, easy: false);
        var balls = Object.FindObjectsOfType<Balls>();
        Assert.Equal(2, balls.Length);
        // The two balls start 4 cells apart on the same row, moving toward each other.
        balls[0].transform.position = new Vector3(20.5f, 1, 20.5f);
        balls[0].velocity = Vector3.right;
        balls[1].transform.position = new Vector3(24.5f, 1, 20.5f);
        balls[1].velocity = -Vector3.right;

        Play.Seconds(1);

        Assert.True(balls[0].velocity.x < 0);
        Assert.True(balls[1].velocity.x > 0);
    }

    [Fact]
    public void FinishingLevel49OpensLevel50()
    {
        Play.Menu(("LevelReached", 49));
        // Saving with level 49 as current counts as finishing it, which unlocks level 50 once the
        // menu reloads.
        LevelManager.CurrentLevel = 49;
        LevelManager.SaveLevels();
        SceneManager.LoadScene("LevelSelect");
        Play.Frames(1);

        Assert.Null(Play.Do("level 50"));
        Play.Seconds(1);
        Assert.Equal("MainGame", SceneManager.ActiveSceneName);

        // Saving again from level 1 leaves the reached level at 50 rather than lowering it.
        LevelManager.CurrentLevel = 1;
        LevelManager.SaveLevels();
        Assert.Equal(50, PlayerPrefs.GetInt("LevelReached", 1));
    }
}
