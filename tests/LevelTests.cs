/*
 * Checks the path through levels: the menu unlocking levels up to the saved one and fading into
 * the game, and the end of a level with its stars, saved progress and the move to the next level.
 * It also covers the last level's fireworks and return to the menu, and losing a star for a slow
 * finish. FillAlmostAll plus one move up lets a single closure complete the level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    [Fact]
    public void TheMenuOpensLevelsUpToTheSavedOneAndFadesIntoThem()
    {
        Play.Menu(("LevelReached", 3));
        var buttons = GameObject.FindGameObjectsWithTag("LevBtnTag").Select(o => o.GetComponent<LevelButton>()).ToArray();
        // Fifty buttons, labelled 1 to 50 in order.
        Assert.Equal(Enumerable.Range(1, 50).Select(i => i.ToString()), buttons.Select(b => b.LevelText.text));
        // With LevelReached at 3, level 4 stays locked and the command returns a message.
        Assert.Equal("level 4 is locked", Play.Do("level 4"));

        Assert.Null(Play.Do("level 3"));
        // The fade starts at once; the scene switches only after it.
        Assert.True(SceneFader.FadeInProgress);
        Play.Seconds(1);
        Assert.Equal("MainGame", SceneManager.ActiveSceneName);
        Assert.Equal("LEVEL: 3", Play.Board.LevText.text);
    }

    [Fact]
    public void CompletingALevelShowsStarsSavesProgressAndGoesOn()
    {
        Play.Level(1, still: true);
        Play.FillAlmostAll();
        Play.Do("up");
        Assert.True(Play.Until(() => Play.Panels == "LevelCompletePanel", 2));

        var panel = Play.Board.levelComplPanel;
        Assert.All(panel.Stars, s => Assert.True(s.IsFuckingEnabled && s.ui.activeSelf));
        // The status line must end with the panel, 3 stars and the same score the player has.
        Assert.EndsWith($"panels: LevelCompletePanel | stars 3 | panel score {Player.Score}", Program.Status());
        // Finishing level 1 saves level 2 as reached.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelReached", 1));
        Assert.Null(Play.Do("click rate"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));

        Assert.Null(Play.Do("click next"));
        Assert.Equal("none", Play.Panels);
        Assert.Equal("LEVEL: 2", Play.Board.LevText.text);
        // The next level starts with a cleared grid, so a cell filled by FillAlmostAll is empty
        // again.
        Assert.Equal(BaseMap.CM_EMPTY, Play.Board.Grid[20, 20]);
    }

    [Fact]
    public void CompletingLevel50ShowsFireworksThenTheMenu()
    {
        Play.Level(50, still: true);
        Play.FillAlmostAll();
        Play.Do("up");
        Assert.True(Play.Until(() => Play.Panels == "GameCompletePanel", 2));
        Play.Seconds(2);
        Assert.Contains(GameObject.FindObjectsOfType<MeshRenderer>(), r => r.gameObject.name == "Firework(Clone)");

        // After the fireworks the game returns to the level menu within 21 seconds.
        Assert.True(Play.Until(() => SceneManager.ActiveSceneName == "LevelSelect", 21));
    }

    [Fact]
    public void ASlowFinishLosesTheTimeStar()
    {
        Play.Level(1, still: true);
        Play.FillAlmostAll();
        // A total time of 61 seconds makes the finish slow enough to lose the third star.
        Player.TimeTotal = 61;
        Play.Do("up");
        Assert.True(Play.Until(() => Play.Panels == "LevelCompletePanel", 2));
        // Only the first two stars show.
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(Play.Board.levelComplPanel.Stars, s => s.ui.activeSelf));
        Assert.Contains("| stars 2 |", Program.Status());
    }
}
