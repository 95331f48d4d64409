using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, with saved settings of the test's own and a seeded Random.</summary>
static class Play
{
    public static void Menu(params (string key, int value)[] prefs)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(7);
        PlayerPrefs.FilePath = Path.GetTempFileName();
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetInt(key, value);
        Scenes.Register();
        SceneManager.LoadScene("LevelSelect");
        Frames(1);
    }

    /// <summary>Opens level n from the menu and waits for the craft to land; the help was seen before.</summary>
    public static void Level(int n, bool easy = true)
    {
        Menu(("EasyMode", easy ? 1 : 0), ("LevelReached", n), ("ShowHelp", 1));
        Do("level " + n);
        Seconds(2.5f);
    }

    public static string Do(string command)
    {
        var reply = Program.Run(command);
        Assert.Empty(EngineLoop.Errors);
        return reply;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Frame(Program.Step);
        Assert.Empty(EngineLoop.Errors);
    }

    public static void Seconds(float s) => Frames((int)(s * 60));

    public static BaseMap Board => GameObject.FindWithTag("MapTag").GetComponent<BaseMap>();
    public static Player Craft => GameObject.FindWithTag("Player").GetComponent<Player>();
}
