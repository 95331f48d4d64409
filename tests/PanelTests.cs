/*
 * Checks the in-game panels and timing: pause freezing the clock and the craft, with continue,
 * replay and menu, the help panel on the first game only, the fade between scenes, the camera
 * following the craft, and the clock's warning sound at low times.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PanelTests
{
    [Fact]
    public void PauseStopsTheClockAndOffersContinueReplayAndMenu()
    {
        Play.Level(1, still: true);
        Play.Do("up");
        Play.Do("click pause");
        var time = Player.TimeLeft;
        var where = Play.Craft.transform.position;
        Play.Seconds(1);
        Assert.Equal("PausePanel", Play.Panels);
        Assert.Equal(time, Player.TimeLeft);
        // While paused, one second passes without moving the clock or the craft.
        Assert.Equal(where, Play.Craft.transform.position);

        Play.Do("click continue");
        Play.Seconds(0.5f);
        Assert.True(Player.TimeLeft < time);
        Play.Do("click pause");
        Play.Do("click replay");
        Assert.Equal("none", Play.Panels);
        // Replay restores the full 60 seconds, compared to one decimal place, and clears the
        // trail.
        Assert.Equal(60, Player.TimeLeft, 1);
        Assert.Empty(Play.Craft.Way);

        Play.Do("click pause");
        Play.Do("click menu");
        Play.Seconds(1);
        Assert.Equal("LevelSelect", SceneManager.ActiveSceneName);
    }

    [Fact]
    public void HelpShowsOnceOnTheFirstGame()
    {
        Play.Menu();
        Play.Do("level 1");
        Play.Seconds(2.5f);
        Assert.Equal("HelpPanel", Play.Panels);
        Play.Do("click close");
        Assert.Equal("none", Play.Panels);

        SceneManager.LoadScene("MainGame");
        Play.Seconds(2.5f);
        // A second game in the same run shows no help.
        Assert.Equal("none", Play.Panels);
    }

    [Fact]
    public void TheClockTicksTheScenesFadeAndTheCameraFollowsTheCraft()
    {
        Play.Menu();
        var fade = GameObject.Find("Fade").GetComponent<UnityEngine.UI.Image>();
        Play.Do("level 1");
        Play.Seconds(0.4f);
        // At 0.4 seconds the fade is about halfway, with its alpha between 0.3 and 0.7.
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        Play.Seconds(3);
        var camera = GameObject.FindWithTag("MainCamera").transform;
        // By then the fade is fully clear, checked to two decimal places.
        Assert.Equal(0f, GameObject.Find("Fade").GetComponent<UnityEngine.UI.Image>().color.a, 2);
        Assert.False(Play.Craft.TimeAudioSrc.isPlaying);

        var x = camera.position.x;
        Play.Do("right");
        Play.Seconds(1);
        // One second of moving right carries the camera more than 2 units along x.
        Assert.True(camera.position.x > x + 2);
        Player.TimeLeft = 45;
        Play.Frames(1);
        // The warning sound plays at 45 seconds left and again at 9.
        Assert.True(Play.Craft.TimeAudioSrc.isPlaying);
        Player.TimeLeft = 9;
        Play.Frames(1);
        Assert.True(Play.Craft.TimeAudioSrc.isPlaying);
    }
}
