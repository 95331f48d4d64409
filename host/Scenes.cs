// The two scenes, "LevelSelect" and "MainGame", as their scene files would hold them: every
// object, tag, prefab and inspector value, and every button and toggle wired to its method.
// Art is missing: materials, clips and particles are blank.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.AddSceneBuilder("LevelSelect", BuildLevelSelect);
        SceneManager.AddSceneBuilder("MainGame", BuildMainGame);
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    static Button AddButton(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static Toggle AddToggle(string name, Transform parent, UnityAction changed)
    {
        var toggle = Add<Toggle>(name, parent);
        toggle.onValueChanged.AddListener(_ => changed());
        return toggle;
    }

    static Material[] Materials(string name) => new[] { new Material { name = name + "1" }, new Material { name = name + "2" }, new Material { name = name + "3" } };

    /// <summary>A blank effect: an object with a renderer and nothing to show.</summary>
    static GameObject Particle(string name)
    {
        var go = Make(name);
        go.AddComponent<MeshRenderer>();
        return EngineLoop.Prefab(go);
    }

    static GameObject Ui(Component panel)
    {
        var ui = Make("ui", panel.transform);
        ui.SetActive(false);
        return ui;
    }

    static void Singletons()
    {
        Add<AudioManager>("AudioManager");
        Add<AdMob>("AdMob");
        Add<GPServices>("GPServices");
        var music = Add<MusicManager>("MusicManager");
        music.Source = music.gameObject.AddComponent<AudioSource>();
        music.CurrentMusic = new AudioClip();
    }

    static SceneFader Fader()
    {
        var fader = Add<SceneFader>("SceneFader");
        fader.Img = Add<Image>("Fade", fader.transform);
        fader.Curv = AnimationCurve.Linear(0, 0, 1, 1);
        return fader;
    }

    static void BuildLevelSelect()
    {
        Singletons();
        var button = Make("LevelButton", null, "LevBtnTag");
        button.AddComponent<Button>();
        var levelButton = button.AddComponent<LevelButton>();
        levelButton.LevelText = Add<Text>("Number", button.transform);
        levelButton.ThumbImg = Add<Image>("Thumb", button.transform);
        levelButton.LockImg = Add<Image>("Lock", button.transform);

        var levels = Add<LevelManager>("LevelManager");
        levels.LevButton = EngineLoop.Prefab(levelButton);
        levels.Parent = Make("Levels").transform;
        levels.sceneFader = Fader();
        AddButton("quit", null, levels.QuitApp);
        AddButton("scores", null, levels.ShowScores);
        AddButton("video", null, levels.PlayReward);

        var ads = Add<GoogleMobileAdsDemoScript>("Ads");
        ads.tmp = Add<Text>("AdsState", ads.transform);
        AddButton("exit", null, ads.ShowInterstitial);

        var difficulty = Add<CheckBox>("Difficulty");
        difficulty.Easy = AddToggle("easy", difficulty.transform, () => difficulty.EasyChange(difficulty.Easy));
        difficulty.Hard = AddToggle("hard", difficulty.transform, () => difficulty.HardChange(difficulty.Hard));
        var music = Add<MusicToggle>("MusicToggle");
        music.instance = AddToggle("music", music.transform, music.MyToggleFuckingScript);
        var sound = Add<SoundToggle>("SoundToggle");
        sound.instance = AddToggle("sound", sound.transform, sound.MyToggleFuckingScript);
    }

    /// <summary>An enemy prefab: a box as tall as the heights enemies, craft and trail meet at.</summary>
    static T Enemy<T>(string name) where T : Balls
    {
        var go = Make(name, null, "EnemyTag");
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
        var enemy = go.AddComponent<T>();
        enemy.enemyObj = Make("Model", go.transform);
        enemy.enemyObj.AddComponent<MeshRenderer>();
        enemy.Mat = Materials(name);
        enemy.Radius = 0.5f;
        enemy.speed = 6;
        enemy.hitClip = new AudioClip();
        enemy.hitWallClip = new AudioClip();
        enemy.bonusExplClip = new AudioClip();
        enemy.bonusExplParticle = Particle("BonusBlast");
        return EngineLoop.Prefab(enemy);
    }

    static T Pickup<T>(string name, int from, int to) where T : Bonus
    {
        var go = Make(name, null, "BonusTag");
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1, 3, 1);
        go.AddComponent<MeshRenderer>();
        var bonus = go.AddComponent<T>();
        bonus.From = from;
        bonus.To = to;
        bonus.applyClip = new AudioClip();
        bonus.applyVoiceClip = new AudioClip();
        return EngineLoop.Prefab(bonus);
    }

    static void BuildMainGame()
    {
        Singletons();
        var map = Make("Map", null, "MapTag");
        map.AddComponent<MeshFilter>();
        map.AddComponent<MeshRenderer>();
        var board = map.AddComponent<BaseMap>();
        board.MaxX = 64;
        board.MaxY = 48;
        board.sceneFader = Fader();
        board.fillClip = new AudioClip();
        board.Up = Materials("Up");
        board.Down = Materials("Down");
        board.Gaps = Materials("Gaps");
        board.GapPlane = Make("GapPlane");
        board.GapPlane.AddComponent<MeshRenderer>();
        board.TrisDynamic = MeshObject<DynamiMesh>("DynamicMesh");
        board.TrisDynamic.vel = new Vector3(0, 2, 0);
        board.TrisStatic = MeshObject<StaticMesh>("StaticMesh");
        board.TrisStatic.transform.position = new Vector3(0, 2 * BaseMap.BoxHalfH, 0);
        board.TrisGap = MeshObject<GapMesh>("GapMesh");

        board.Enemy = Enemy<Balls>("Ball");
        board.EnemyH = Enemy<BallsHeavy>("HeavyBall");
        board.EnemyH.MIExpl = Particle("Bricks");
        board.EnemyH.destroyWallClip = new AudioClip();
        board.EnemyB = Enemy<BallsBomba>("Bomb");
        board.EnemyB.explParticle = Particle("Blast");
        board.EnemyHarvester = Enemy<Harvester>("Harvester");
        board.EnemyHarvester.mdlKnifes = Make("Knifes", board.EnemyHarvester.transform).transform;
        board.EnemyHarvester.MIExpl = Particle("Bricks");
        board.EnemyHarvester.destrMapClip = new AudioClip();
        board.EnemyHarvester.tmpClip = new AudioClip();

        board.LevText = Add<Text>("LevelText");
        board.PersentText = Add<Text>("PercentText");
        board.pauseBtn = AddButton("pause", null, board.ShowGUIPanel);

        var pause = Add<PauseMenu>("PausePanel");
        pause.ui = Ui(pause);
        AddButton("continue", pause.ui.transform, board.Pause_ContinueLevel);
        AddButton("replay", pause.ui.transform, board.Pause_ReplayLevel);
        AddButton("menu", pause.ui.transform, board.Pause_LevelSelect);
        board.pausePanel = pause;

        var complete = Add<LevelCmpl>("LevelCompletePanel");
        complete.ui = Ui(complete);
        complete.ScoreText = Add<Text>("Score", complete.ui.transform);
        complete.Stars = new Star[3];
        for (int i = 0; i < 3; i++)
        {
            complete.Stars[i] = Add<Star>("Star" + (i + 1), complete.ui.transform);
            complete.Stars[i].ui = Ui(complete.Stars[i]);
        }
        AddButton("next", complete.ui.transform, board.LevCompl_PlayNextLevel);
        AddButton("replay", complete.ui.transform, board.LevCompl_ReplayLevel);
        AddButton("menu", complete.ui.transform, board.LevCompl_LevelSelect);
        complete.rateButton = AddButton("rate", complete.ui.transform, board.RateApp).gameObject;
        board.levelComplPanel = complete;

        var over = Add<GameOverDlg>("GameOverPanel");
        over.ui = Ui(over);
        over.adsText = Add<Text>("AdsText", over.ui.transform).gameObject;
        over.adsButton = AddButton("video", over.ui.transform, board.ShowRewardVideo).gameObject;
        over.replayButton = AddButton("replay", over.ui.transform, board.GO_ReplayLevel);
        AddButton("menu", over.ui.transform, board.GO_LevelSelect);
        board.goPanel = over;

        var done = Add<GameCmpPanel>("GameCompletePanel");
        done.ui = Ui(done);
        AddButton("menu", done.ui.transform, board.GameCompl_LevelSelect);
        board.gComplPanel = done;

        var help = Add<HelpPanel>("HelpPanel");
        help.ui = Ui(help);
        AddButton("close", help.ui.transform, board.CloseHelp);
        board.helpPanel = help;

        var craft = Make("Player", null, "Player");
        craft.AddComponent<MeshRenderer>();
        craft.AddComponent<Rigidbody>();
        var body = craft.AddComponent<BoxCollider>();
        body.isTrigger = true;
        body.size = new Vector3(0.8f, 8, 0.8f);
        var player = craft.AddComponent<Player>();
        player.tmpSphere = Make("TouchMark");
        player.TimeText = Add<Text>("TimeText");
        player.ScoreText = Add<Text>("ScoreText");
        player.LifesText = Add<Text>("LivesText");
        player.pKey = Add<Text>("KeyText");
        player.AudioSrc = craft.AddComponent<AudioSource>();
        player.TimeAudioSrc = craft.AddComponent<AudioSource>();
        player.timeClip = new AudioClip();
        player.rotorClip = new AudioClip();
        player.wayDestrClip = new AudioClip();
        player.playerExplClip = new AudioClip();
        player.playerCollisionClip = new AudioClip();
        player.LevCmpClip = new AudioClip();
        player.FwExpl = new[] { new AudioClip(), new AudioClip() };
        player.Fireworks = new[] { Particle("Firework") };
        player.wayExplParticle = Particle("TrailBlast");
        player.playerExplParticle = Particle("CraftBlast");
        player.mdlRotor = Make("Rotor", craft.transform).transform;
        player.mdlBody = Make("Body", craft.transform).transform;
        player.playerSpeed = 10;
        player.MarkDestSpeed = 1;
        player.WpMaterial = new Material();

        var cube = Make("TrailCube", null, "WayPointTag");
        cube.AddComponent<MeshRenderer>();
        var cubeBox = cube.AddComponent<BoxCollider>();
        cubeBox.isTrigger = true;
        cubeBox.size = new Vector3(1, 6, 1);
        player.CubeWp = EngineLoop.Prefab(cube.AddComponent<WayPoint>());

        var view = Make("Camera", null, "MainCamera");
        view.AddComponent<UnityEngine.Camera>();
        var follow = view.AddComponent<Camera>();
        follow.Xonix = craft.transform;
        follow.offset = new Vector3(0, 40, -20);
        view.AddComponent<TouchInput>();

        var bonuses = Add<BonusController>("BonusController");
        bonuses.addBonusClip = new AudioClip();
        var random = Pickup<RandomBonus>("RandomBonus", 90, 110);
        random.addPlayerSlowClip = new AudioClip();
        bonuses.Cache = new Bonus[]
        {
            Pickup<Score>("ScoreBonus", 0, 30), Pickup<TimeBonus>("TimeBonus", 30, 45), Pickup<LifeBonus>("LifeBonus", 45, 55),
            Pickup<AcceletateBonus>("SpeedBonus", 55, 70), Pickup<SlowBonus>("SlowBonus", 70, 90), random
        };
        random.Cache = new[] { bonuses.Cache[0], bonuses.Cache[1], bonuses.Cache[2], bonuses.Cache[4] };
    }

    static T MeshObject<T>(string name) where T : GapMesh
    {
        var go = Make(name);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().material = new Material { name = name };
        return go.AddComponent<T>();
    }
}
