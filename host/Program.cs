// The start: builds the scenes, runs frames of 1/60 s and plays the game from typed commands,
// printing a status line after each one.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float Step = 1f / 60;
    static bool quit;

    public static void Main()
    {
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("LevelSelect");
        EngineLoop.Frame(Step);
        Console.WriteLine(Status());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var reply = Run(line.Trim());
            if (reply != null) Console.WriteLine(reply);
            if (!quit) Console.WriteLine(Status());
        }
    }

    /// <summary>Carries out one command as a player would; returns what it has to say, if anything.</summary>
    public static string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "level":
                var level = GameObject.FindGameObjectsWithTag("LevBtnTag").Select(o => o.GetComponent<LevelButton>()).FirstOrDefault(b => b.LevelNum.ToString() == arg);
                if (level == null) return "no level button " + arg;
                if (level.LockImg.enabled) return "level " + arg + " is locked";
                return Press(level.GetComponent<Button>());
            case "click":
                return Press(Find<Button>(arg));
            case "toggle":
                var toggle = Find<Toggle>(arg);
                if (toggle == null) return "no toggle " + arg;
                toggle.isOn = !toggle.isOn;
                break;
            case "up": case "down": case "left": case "right":
                Input.Press(words[0]);
                EngineLoop.Frame(Step);
                Input.Release(words[0]);
                break;
            case "tap":
                Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(Number(arg), 0, Number(words.Length > 2 ? words[2] : "")));
                Input.Press("mouse 0");
                break;
            case "wait":
                for (int i = (int)Math.Round(Number(arg) / Step); i > 1 && !quit; i--)
                    EngineLoop.Frame(Step);
                break;
            case "map":
                return Map();
            case "quit":
                quit = true;
                return null;
            default:
                return "commands: level N, click NAME, toggle easy|hard|music|sound, up, down, left, right, tap X Z, wait S, map, quit";
        }
        EngineLoop.Frame(Step);
        return null;
    }

    static float Number(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;

    static T Find<T>(string name) where T : Selectable =>
        GameObject.FindObjectsOfType<T>().FirstOrDefault(s => s.gameObject.name == name && s.interactable);

    static string Press(Button button)
    {
        if (button == null) return "no such button here";
        // As Unity's event system does, an error in a click is logged and play goes on.
        try { button.onClick.Invoke(); }
        catch (Exception e) { EngineLoop.Errors.Add(e); Debug.Log(e); }
        EngineLoop.Frame(Step);
        return null;
    }

    static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    public static string Status()
    {
        var scene = SceneManager.ActiveSceneName;
        if (scene == "LevelSelect")
        {
            var open = GameObject.FindGameObjectsWithTag("LevBtnTag").Count(o => !o.GetComponent<LevelButton>().LockImg.enabled);
            return $"[LevelSelect] levels open: {open}/{LevelManager.MaxLevels} | {(PlayerPrefs.GetInt("EasyMode", 1) == 1 ? "easy" : "hard")}" +
                   $" | music {(PlayerPrefs.GetInt("MusicOn", 1) == 1 ? "on" : "off")} | sound {(PlayerPrefs.GetInt("SoundOn", 1) == 1 ? "on" : "off")}";
        }
        var panels = new[] { "PausePanel", "LevelCompletePanel", "GameOverPanel", "GameCompletePanel", "HelpPanel" }
            .Where(p => GameObject.Find(p)?.transform.Find("ui").gameObject.activeSelf == true);
        // The level complete panel shows its stars and its own score.
        var complete = GameObject.Find("LevelCompletePanel")?.GetComponent<LevelCmpl>();
        var shown = complete != null && complete.ui.activeSelf ? $" | stars {complete.Stars.Count(s => s.ui.activeSelf)} | panel score {complete.ScoreText.text}" : "";
        return $"[{scene}] {Text("LevelText")} | {Text("PercentText")} | time {Text("TimeText")} | score {Text("ScoreText")} | lives {Text("LivesText")}" +
               $" | panels: {(panels.Any() ? string.Join(", ", panels) : "none")}{shown}";
    }

    /// <summary>The board seen from above, top row first: # wall, . empty, : trail, @ craft,
    /// o ball, O heavy ball, H harvester, * bomb, + bonus.</summary>
    public static string Map()
    {
        var board = GameObject.FindWithTag("MapTag")?.GetComponent<BaseMap>();
        if (board == null || board.Grid == null) return "no board here";
        var cells = new char[board.MaxX, board.MaxY];
        for (int x = 0; x < board.MaxX; x++)
            for (int y = 0; y < board.MaxY; y++)
                cells[x, y] = board.Grid[x, y] == BaseMap.CM_EMPTY ? '.' : '#';
        void Mark(Vector3 p, char c)
        {
            int x = (int)p.x, y = (int)p.z;
            if (x >= 0 && y >= 0 && x < board.MaxX && y < board.MaxY) cells[x, y] = c;
        }
        foreach (var node in board.Xonix.Way) Mark(new Vector3(node.p.x, 0, node.p.y), ':');
        foreach (var b in GameObject.FindGameObjectsWithTag("BonusTag")) Mark(b.transform.position, '+');
        foreach (var e in GameObject.FindGameObjectsWithTag("EnemyTag"))
        {
            var kind = e.GetComponent<Balls>();
            Mark(e.transform.position, kind is BallsBomba ? '*' : kind is Harvester ? 'H' : kind is BallsHeavy ? 'O' : 'o');
        }
        Mark(board.Xonix.transform.position, '@');
        var text = new StringBuilder();
        for (int y = board.MaxY - 1; y >= 0; y--)
        {
            for (int x = 0; x < board.MaxX; x++) text.Append(cells[x, y]);
            if (y > 0) text.AppendLine();
        }
        return text.ToString();
    }
}
