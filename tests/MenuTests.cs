/*
 * Checks the menu controls: difficulty, music and sound toggles saved in PlayerPrefs and kept
 * across scenes, and the buttons for scores, video, quit and exit. Commands go through Play.Do as
 * the host would send them, and the last test captures console output and counts
 * Application.quitting calls to see what the buttons did.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Finds the toggle by its object name, so each toggle name must be unique in the scene.
    /// </summary>
    static Toggle Toggle(string name) => GameObject.Find(name).GetComponent<Toggle>();

    [Fact]
    public void HardIsSavedAndPlayedWithItsRules()
    {
        Play.Menu();
        Play.Do("toggle hard");
        // Turning hard on switches easy off; the two work as a pair.
        Assert.False(Toggle("easy").isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("EasyMode", 1));

        Play.Do("level 1");
        Play.Seconds(1);
        // Hard level 1 has 2 enemies.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Balls>().Length);
        Assert.Equal(1.5f, BaseMap.Settings.ScoreScale);
        Assert.Equal(1.0f, BaseMap.Settings.EnemySpeedScale);

        SceneManager.LoadScene("LevelSelect");
        Play.Frames(2);
        // Reloading the menu reads hard back from the saved setting.
        Assert.True(Toggle("hard").isOn);
    }

    [Fact]
    public void MusicAndSoundTogglesAreSavedAndMusicPlaysOnInTheGame()
    {
        Play.Menu();
        var music = MusicManager.instance.Source;
        Assert.True(music.isPlaying);
        Play.Do("toggle music");
        Assert.False(music.isPlaying);
        Play.Do("toggle music");
        Play.Do("toggle sound");
        // Sound off is stored as 0, in the manager and in PlayerPrefs alike.
        Assert.Equal(0, AudioManager.SoundOn);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
        // Music was toggled off and on again, so it is saved as on.
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOn", 0));

        Play.Do("level 1");
        Play.Seconds(1);
        Assert.Equal("MainGame", SceneManager.ActiveSceneName);
        // The same music source survives the scene change and keeps playing.
        Assert.Same(music, MusicManager.instance.Source);
        Assert.True(music.isPlaying);
        Play.Seconds(2);
        Play.Do("up");
        // With sound off, the craft's engine audio stays silent when it moves.
        Assert.False(Play.Craft.AudioSrc.isPlaying);
    }

    [Fact]
    public void QuitLeaderboardVideoAndExitDoWhatTheySay()
    {
        Play.Menu();
        int quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured to check the score report and the ad callback; the finally
        // block restores the console and unhooks the handler even if a command throws.
        Console.SetOut(output);
        try
        {
            GPServices.instance.ReportScore(420);
            Play.Do("click scores");
            Play.Do("click video");
            Play.Do("click quit");
            Play.Do("click exit");
        }
        finally
        {
            Console.SetOut(console);
            Application.quitting -= quit;
        }
        Assert.Contains("420", output.ToString());
        Assert.True(AdMob.instance.IsEarnReward);
        Assert.Contains("HandleInterstitialClosed", output.ToString());
        // Both quit and exit end the application.
        Assert.Equal(2, quits);
    }
}
