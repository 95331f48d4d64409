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

    /// <summary>Opens level n from the menu and waits for the craft to land; the help was seen
    /// before. Still enemies get the slow bonus at zero from their first frame.</summary>
    public static void Level(int n, bool easy = true, bool still = false)
    {
        Menu(("EasyMode", easy ? 1 : 0), ("LevelReached", n), ("ShowHelp", 1));
        Do("level " + n);
        Until(() => SceneManager.ActiveSceneName == "MainGame", 2);
        Frames(1);
        if (still)
            Player.EnemySpeed.GetBonus(0, 1000);
        Seconds(1.7f);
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

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool Until(System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
            Frames(1);
        return done();
    }

    /// <summary>Walls up every empty cell but a column over the craft's start and the cells
    /// around each enemy, so the next closure reaches the target.</summary>
    public static void FillAlmostAll()
    {
        var enemies = Object.FindObjectsOfType<Balls>();
        var board = Board;
        for (int x = 0; x < board.MaxX; x++)
            for (int y = 0; y < board.MaxY; y++)
                if (board.Grid[x, y] == BaseMap.CM_EMPTY && !(x == 32 && y < 6) &&
                    !System.Array.Exists(enemies, e => Mathf.Abs(e.transform.position.x - x - 0.5f) < 2 && Mathf.Abs(e.transform.position.z - y - 0.5f) < 2))
                    board.Grid[x, y] = BaseMap.CM_FILLED;
    }

    public static string Panels => Program.Status().Split("panels: ")[1].Split(" | ")[0];
    public static string Lives => Craft.LifesText.text;

    public static BaseMap Board => GameObject.FindWithTag("MapTag").GetComponent<BaseMap>();
    public static Player Craft => GameObject.FindWithTag("Player").GetComponent<Player>();
}
