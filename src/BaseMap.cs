/*
 * Runs one level of an area-filling game on an integer cell grid. LoadMap reads a JSON level into
 * Grid and spawns enemies. Each frame, Update drops bombs and, once the player stands on a wall or
 * filled cell with a drawn path, flood-fills from every path node and turns enemy-free regions
 * into filled cells. Working copies of Grid hold the flood search, the newly filled cells, the
 * snapshot before the fill and the enemy pass map. FillSuccessful scores the new cells and
 * rebuilds the meshes, and CheckLevelCompl ends the level at 75 percent filled. The panel handlers
 * reset and reload through ResetAll and then LoadMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Per-difficulty tuning written by SetDifficulty and shared through the static Settings.
/// ScoreScale multiplies fill points, EnemyDec above zero drops some enemies at load, and MaxBombs
/// caps how many bombs the timer spawns.
/// </summary>
[System.Serializable]
public class DIFFICULT
{
    public float ScoreScale;
    public float EnemySpeedScale;
    public int EnemyDec;
    public bool PossibleCrossWay;
    public int MaxBombs;
}

/// <summary>
/// Shape of the level JSON: a flat cell array read column by column, so cell (x, y) sits at index x
/// * MaxY + y.
/// </summary>
[System.Serializable]
public class LevelData
{
    public int[] data;
}

[RequireComponent(typeof (MeshFilter))]
[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof(Player))]
[RequireComponent(typeof(DynamiMesh))]
public class BaseMap : MonoBehaviour {

    public static float BoxHalfH = 1.0f;

    /// <summary>
    /// Static and also read by BonusController; while true, bomb drops, fill detection and bonus
    /// spawning stop, but enemy collisions still run.
    /// </summary>
    public static bool StopLogic;
    float deltaTime = 0.0f;
    float Fps;
    int AlreadyRated;

    /// <summary>
    /// Refilled from the EasyMode preference on every LoadMap, so a changed preference takes effect
    /// at the next load.
    /// </summary>
    public static DIFFICULT Settings = new DIFFICULT();

    public SceneFader sceneFader;

    /* Define map cells contents */
    public const int CM_EMPTY = 0;
    /// <summary>
    /// Within this class, CM_ENEMY is written only into CopyGrid and CM_NO_WAY only into TmpGrid;
    /// Grid itself holds empty, wall and filled cells.
    /// </summary>
    public const int CM_WALL = 1;
    public const int CM_FILLED = 2;
    public const int CM_ENEMY = 3;
    public const int CM_NO_WAY = 4;
    /// <summary>
    /// Marks the cells taken by the current fill in CopyGrid and FillGrid; the dynamic mesh is
    /// built from these cells.
    /// </summary>
    public const int CM_JUST_FILLED = 10; 

    
    /// <summary>
    /// All grids are allocated one cell larger than MaxX by MaxY, but every loop here covers only
    /// indices 0 to MaxX-1 and 0 to MaxY-1.
    /// </summary>
    public int[,] Grid;         //Base map, all cell state
    public int[,] GridForStatic;//Map for Static mesh creation - used to fill added area
    public int[,] CopyGrid;     //Copy to search possible area to fill
    public int[,] TmpGrid;      //Temporary map to sarch enemies can not pass
    public int[,] FillGrid;     //Map for Dynamic Mesh to streach area

    /// <summary>
    /// Forces one mesh rebuild on the first frame the logic runs.
    /// </summary>
    bool FirstInit = false;

    public int MaxX;
    public int MaxY;

    public AudioClip fillClip;

    public Player Xonix;

    //WallPlane
    public GameObject Floor;
    public Transform FrontBorder;

    public Material[] Up;
    public Material[] Down;
    public Material[] Gaps;
    public GameObject GapPlane;
    /// <summary>
    /// Indices into Up, Down and Gaps, chosen from the level number in LoadMap.
    /// </summary>
    int upIndex;
    int downIndex;
    //Mesh to streach filled area - recreate every frame
    public DynamiMesh TrisDynamic;
    public StaticMesh TrisStatic;
    public GapMesh TrisGap;

    /// <summary>
    /// Every live enemy, bombs included; reallocated by CreateGrid and shrunk by ResetAll and
    /// RemoveEnemys.
    /// </summary>
    List<Balls> Enemys;
    public Balls Enemy;
    public BallsHeavy EnemyH;
    public BallsBomba EnemyB;
    public Harvester EnemyHarvester;
    /// <summary>
    /// Count of CM_JUST_FILLED cells from the latest fill, set by CalcJustFiled.
    /// </summary>
    int JustFilledNumber;
    private float TimeToBomba;
    /// <summary>
    /// Bombs spawned since the last reset; RemoveEnemys sets it back to zero.
    /// </summary>
    int NumBombs;
    private GameObject plane;
    /// <summary>
    /// Static; set up per level in LoadMap and advanced in Update while the logic runs.
    /// </summary>
    public static EnemySpeed Acceleration;

    public Text LevText;
    public Text PersentText;
    /// <summary>
    /// Value shown on the percent label. After LoadMap it is the raw filled percent, and after each
    /// fill CheckLevelCompl stores it rescaled against the 75 percent target.
    /// </summary>
    float Persent;
    int PersStartFilled;
    /// <summary>
    /// Empty cells right after load; GetPersent divides by this.
    /// </summary>
    int StartEmpty;
    public bool isLevelCompl = false;


    public LevelCmpl levelComplPanel;
    public PauseMenu pausePanel;
    public GameOverDlg goPanel;
    public GameCmpPanel gComplPanel;
    public HelpPanel helpPanel;
    public Button pauseBtn;
    /// <summary>
    /// Cleared by RecursFill when a flood reaches an enemy cell.
    /// </summary>
    bool IsFillPossible = true;

    /// <summary>
    /// The help panel opens once, one second into the level, and only if the ShowHelp preference is
    /// still unset.
    /// </summary>
    bool HelpShown;
    float HelpTime;
    public void CloseHelp()
    {
        helpPanel.Toggle();
    }
    void Start()
    {
        HelpTime = 0;
        HelpShown = false;

        AlreadyRated = PlayerPrefs.GetInt("Rated", 0);
        levelComplPanel.SetStarsAsDisabled();
        var player = GameObject.FindGameObjectWithTag("Player");
        Xonix =  player.GetComponent<Player>();

        Floor = GameObject.FindWithTag("FloorTag");

        // The floor plane is created here rather than found, so LoadMap can assign it
        // Down[downIndex].
        plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
        plane.gameObject.tag = "FloorTag"; 

        plane.transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right);
        plane.transform.position = new Vector3(32, 0, 24);
        plane.transform.localScale = new Vector3(64, 48, 1);

        upIndex = 0;
        downIndex = 0;
        // CreateGrid must come before LoadMap, because LoadMap writes into Grid and appends to
        // Enemys.
        CreateGrid();
        LoadMap(LevelManager.CurrentLevel);
    }

    /// <summary>
    /// Stores the Rated preference, which Start reads into AlreadyRated, and opens the rating URL.
    /// </summary>
    public void RateApp()
    {
        PlayerPrefs.SetInt("Rated", 1);

        var url = "market://details?id=com.BelviRex.Xonix3D";

        Application.OpenURL(url);
        PlayerPrefs.SetInt("Rated", 1);
    }

    void SetDifficulty()
    {
        // The preference defaults to 1, so a player who never picked a mode gets the easy
        // settings.
        int EasyMode = PlayerPrefs.GetInt("EasyMode", 1);//1-Easy,0-Hard
        if (EasyMode == 1)
        {
            Settings.ScoreScale = 1.0f;
            Settings.EnemySpeedScale = 0.75f;
            Settings.EnemyDec = 1;
            Settings.PossibleCrossWay = true;
            Settings.MaxBombs = 1;
        }
        else
        {
            Settings.ScoreScale = 1.5f;
            Settings.EnemySpeedScale = 1.0f;
            Settings.EnemyDec = 0;
            Settings.PossibleCrossWay = false;
            Settings.MaxBombs = 3;
        }
    }


    /// <summary>
    /// Destroys the enemy objects, zeroes the bomb timer and count, resets the player and
    /// reallocates all grids; LoadMap then refills them.
    /// </summary>
    void ResetAll()
    {
        TimeToBomba = 0;
        NumBombs = 0;
        Xonix.Reset();
        StopLogic = false;
        isLevelCompl = false;

        foreach (var v in Enemys)
        {
            if (v != null && v.gameObject != null)
            {
                Destroy(v.gameObject);
            }
        }
        Enemys.Clear();
        Enemys = new List<Balls>();
        CreateGrid();
    }

    /// <summary>
    /// New arrays start all zero, which equals CM_EMPTY, so cells that LoadMap does not write stay
    /// empty.
    /// </summary>
    void CreateGrid()
    {
        Enemys = new List<Balls>();
        {
            Grid = new int[MaxX + 1, MaxY + 1];
            GridForStatic = new int[MaxX + 1, MaxY + 1];
            CopyGrid = new int[MaxX + 1, MaxY + 1];
            TmpGrid = new int[MaxX + 1, MaxY + 1];
            FillGrid = new int[MaxX + 1, MaxY + 1];
        }
    }
    /// <summary>
    /// Needs freshly allocated grids. It assigns Grid only for codes 0 and 1, so cells holding
    /// enemy codes 2 to 4 keep their zero (CM_EMPTY), and it appends enemies to Enemys without
    /// clearing it.
    /// </summary>
    void LoadMap(int LevIndex)
    {
        SetDifficulty();
        LevText.text = "LEVEL: " + LevIndex.ToString();
        Persent = 0;
        JustFilledNumber = 0;
        // The speed profile cycles every five levels; level 7 gives index 7 % 5 = 2.
        int accInd = LevIndex % 5;
        Acceleration.Init(accInd);
        //Select up/down grid and enemys sprites

        if(Up.Length > 0)
            upIndex = (LevIndex - 1) % (Up.Length);
        // Materials cycle starting at level 1. With four materials, level 6 uses index (6 - 1) % 4
        // = 1.
        if(Down.Length > 0)
            downIndex = (LevIndex - 1) % (Down.Length);
        if(Down.Length > 0)
           plane.GetComponent<Renderer>().material = Down[downIndex];

        // Level files are loaded from Resources under Levels/, named by level number.
        var data = Resources.Load("Levels/" + LevIndex) as TextAsset;
        string levels = data.text;
        LevelData L = JsonUtility.FromJson<LevelData>(levels);

        Vector3 vec;
        int EnemyCounter = 0;

        // n1, n2 and n3 limit easy mode to dropping at most one enemy of each kind.
        bool n1 = false, n2 = false, n3 = false;
        int BalCounter = 0;
        int FCounter = 0;
        int cntr = 0;
        // The outer loop is x, so the array is consumed column by column. Each skipped enemy
        // increments cntr itself before continue, because continue bypasses the increment at the
        // bottom.
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                if (L.data[cntr] == 1)
                {
                    Grid[x, y] = CM_FILLED;
                }
                if (L.data[cntr] == 0)
                    Grid[x, y] = CM_EMPTY;

                if (L.data[cntr] == 2)
                {
                    // Easy mode drops the first plain ball in the data.
                    if (Settings.EnemyDec > 0 && !n1)
                    {
                        n1 = true;
                        cntr++;
                        continue;
                    }
                    vec = GetPositionCorr(x, y);
                    var ball = Instantiate(Enemy, vec, Quaternion.identity);
                    ball.CollisionID = CM_FILLED;
                    ball.InitOldPos(ball.transform.position);//Save pos
                    ball.InitMaterial(LevIndex);

                    // EnemyCounter counts only spawned balls, so from the third spawned ball on,
                    // the next level's material is used.
                    if (EnemyCounter >= 2)
                    {
                        ball.InitMaterial(LevIndex + 1);
                    }
                    Enemys.Add(ball);
                    EnemyCounter++;
                }
                if (L.data[cntr] == 3)
                {
                    BalCounter++;
                    // BalCounter counts every heavy entry, so easy mode drops the third one; with
                    // two or fewer, none are dropped.
                    if (Settings.EnemyDec > 0 && !n2 && BalCounter >= 3)
                    {
                        n2 = true;
                        cntr++;
                        continue;
                    }
                    vec = GetPositionCorr(x, y);
                    var BallH = Instantiate(EnemyH, vec, Quaternion.identity);
                    BallH.brickMat = GetWpMaterial();
                    BallH.CollisionID = CM_FILLED;
                    BallH.InitOldPos(BallH.transform.position);//Save pos
                    BallH.InitMaterial(LevIndex);
                    Enemys.Add(BallH);
                }

                if (L.data[cntr] == 4)
                {
                    // FCounter counts only spawned harvesters, so easy mode spawns the first one
                    // and drops the next.
                    if (FCounter > 0 && Settings.EnemyDec > 0 && !n3)
                    {
                        n3 = true;
                        cntr++;
                        continue;
                    }

                    FCounter++;
                    vec = GetPositionCorr(x, y);
                    var fb = Instantiate(EnemyHarvester, vec, Quaternion.identity);
                    fb.brickMat = GetWpMaterial();
                    fb.CollisionID = CM_FILLED;
                    fb.InitOldPos(fb.transform.position);//Save pos


                    // Harvesters also receive their starting cell as grid indices.
                    fb.SetStartXY(x, y);
                    Enemys.Add(fb);
                }
                cntr++;
            }
        }
        // The meshes and the empty-cell baseline are built only after the whole grid is written.
        UpdateGapsAndStaticMesh();
        GetPersentFirstTime();
        Persent = GetPersent();
    }

    public void SetFilled(int x, int y)
    {
        Grid[x, y] = CM_FILLED;
    }
    void OnGUI()
    {
    }

    /// <summary>
    /// Removes one enemy flagged RemoveOnPlayerDie per call and returns false; it returns true only
    /// when none is left. Returning right after RemoveAt keeps the foreach from continuing over a
    /// changed list, so clearing all of them takes repeated calls.
    /// </summary>
    public bool RemoveEnemys()
    {
        int cntr = 0;
        // Resetting on every call lets the bomb timer spawn up to MaxBombs again.
        NumBombs = 0;
        foreach (var o in Enemys)
        {
            if (o.RemoveOnPlayerDie)
            {
                // The cast requires every flagged enemy to be a BallsBomba.
                var eb = (BallsBomba)o;
                eb.RunDestrEffect();
                Destroy(o.gameObject);
                Enemys.RemoveAt(cntr);
                return false;
            }
            cntr++;
        }
        return true;
    }

    public void ShowRewardVideo()
    {
        goPanel.TurnOffVideoAdsStuff();
        AdMob.instance.ShowRewardBasedVideo();
    }

    /// <summary>
    /// Each frame handles the help timer, the percent label, a rewarded continue and game over.
    /// Unless StopLogic or a fade is active, it then spawns bombs and detects fills. Enemy-to-enemy
    /// and enemy-to-wall collisions run every frame.
    /// </summary>
    public void Update()
    {
        HelpTime += Time.deltaTime;
        if (!HelpShown)
        {
            if (HelpTime > 1)
            {
                //Show Help
                HelpShown = true; 
                int AlreadyShown = PlayerPrefs.GetInt("ShowHelp",0);
                if (AlreadyShown < 1)
                {
                    PlayerPrefs.SetInt("ShowHelp", 1);
                    helpPanel.Toggle();
                }
            }
        }
        PersentText.text = Persent.ToString("0.0") + " %";
        if (Xonix.IsGameOver())
        {
            // A reward earned from the video during game over closes the panel and resumes the
            // level.
            if (AdMob.instance.IsEarnReward)
            {
                AdMob.instance.IsEarnReward = false;
                StopLogic = false;
                goPanel.Toggle();
                Xonix.RewardContinueLevel();
            }
        }

        // Smoothed frame time: each frame moves it a tenth of the way toward Time.deltaTime, and
        // Fps is its reciprocal.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        Fps = 1.0f / deltaTime;
        
        // When GameOverFirstCall returns true, this reports the score, silences the ticking, stops
        // the logic and opens the game-over panel.
        if (Xonix != null && Xonix.GameOverFirstCall())
        {
            if (GPServices.instance.ReportScore(Player.Score))
            {
            }
            Xonix.PauseTikTakSounds();
            StopLogic = true;
            goPanel.Toggle();
        }
            

        if (!StopLogic && !SceneFader.FadeInProgress)
        {
            TimeToBomba = TimeToBomba + Time.deltaTime;
            // A bomb drops every 10 seconds while fewer than MaxBombs exist.
            if (TimeToBomba > 10 && NumBombs < Settings.MaxBombs)
            {
                int x, y;
                // Picks one of four edges. Cases 0 and 1 are rows 2 and 46 with x from 4 to 59;
                // cases 2 and 3 are columns 2 and 62 with y from 3 to 45, since integer
                // Random.Range excludes its top.
                int rnd = UnityEngine.Random.Range(0, 4);
                if (rnd == 0)
                {
                    x = UnityEngine.Random.Range(4, 60);
                    y = 2;
                }else
                if (rnd == 1)
                {
                    x = UnityEngine.Random.Range(4, 60);
                    y = 46;
                }else
                if (rnd == 2)
                {
                    y = UnityEngine.Random.Range(3, 46);
                    x = 2;
                }else
                {
                    y = UnityEngine.Random.Range(3, 46);
                    x = 62;
                }
                
                // Spawns 12 units above the cell's corner position.
                var vec = GetPosition(x, y) + new Vector3(0, 12, 0);
                if (EnemyB != null)
                {
                    var ball = Instantiate(EnemyB, vec, Quaternion.identity);
                    ball.CollisionID = CM_FILLED;
                    ball.InitOldPos(ball.transform.position);//Save pos
                    // A bomb's CollisionID ends as CM_EMPTY. Setting affectFilling to false keeps
                    // MakeMapCopy from marking it, so a bomb never blocks a fill.
                    ball.CollisionID = CM_EMPTY;
                    ball.affectFilling = false;
                    Enemys.Add(ball);
                    NumBombs++;
                }
                TimeToBomba = 0;
            }

            Acceleration.Update();
            if (Grid != null && Xonix != null)
            {
                if (!FirstInit)
                {
                    FirstInit = true;
                    UpdateGapsAndStaticMesh();
                }
                bool FillIsExists = false;

                // A fill is attempted only when the player's cell is a wall or filled cell and
                // Player reports a drawn path.
                if (Grid[Xonix.x, Xonix.y] == CM_WALL || Grid[Xonix.x, Xonix.y] == CM_FILLED)
                {
                    if (Xonix.IsWayExist())//Way was detected
                    {
                        Xonix.FillPlayerPath();
                        //Search area
                        //Directions
                        Vector2Int[] DirVect = new Vector2Int[]{
                            new Vector2Int(-1,0),
                            new Vector2Int(1, 0),
                            new Vector2Int(0,-1),
                            new Vector2Int(0, 1)};

                        // Snapshots Grid into FillGrid and GridForStatic after FillPlayerPath and
                        // before any region is committed.
                        InitGrids();

                        foreach (WayNode p in Xonix.Way)//Inside List
                        {
                            // Each direction starts from a fresh CopyGrid, because a failed flood
                            // leaves partly marked cells behind. The first enemy-free region found
                            // for this node ends its search, so at most one region per node is
                            // committed.
                            for (var d = 0; d < 4; d++)
                            {
                                MakeMapCopy();
                                // Only empty neighbours start a flood; wall, filled and already
                                // committed cells are skipped.
                                if (CopyGrid[p.p.x + DirVect[d].x, p.p.y + DirVect[d].y] == CM_EMPTY)
                                {
                                    IsFillPossible = true;
                                    RecursFill(p.p.x + DirVect[d].x, p.p.y + DirVect[d].y);
                                    if (IsFillPossible)
                                    {
                                        FillIsExists = true;
                                        break;
                                    }
                                }
                            }
                            if (FillIsExists)
                            {
                                // Committing to Grid at once makes later nodes' copies see this
                                // region as filled, so it is neither found nor scored twice.
                                Grid_From_CopyGrid();
                                Fill_FromCopyGrid();
                                FillIsExists = false;
                                continue;
                            }
                        }
                        Xonix.ClearPlayerPath();
                        // Scores the committed cells and swaps in the new meshes, whether or not
                        // any region was found.
                        FillSuccessful();
                        // Completion is checked only after a fill; isLevelCompl prevents a second
                        // check once the level is done.
                        if (!isLevelCompl && CheckLevelCompl())
                        {
                        }
                        Xonix.ClearPlayerPath();
                    }
                }
            }
        }

        // Each pair of enemies is tested once by starting the inner index after the outer one.
        int sl = 1;
        foreach (var o in Enemys)
        {
            for (var i = sl; i < Enemys.Count; i++)
            {
                // A pair is skipped when either enemy has InfinitMass.
                if(!o.InfinitMass && !Enemys[i].InfinitMass)
                    if (o.SphereToSphereCollision(Enemys[i]))
                        o.OnCollisionWithBall(Enemys[i]);
            }
            sl++;
        }

        
        BallsWallsCollision();
        
    }

    /// <summary>
    /// Depth-first four-way flood over CopyGrid. Empty cells become CM_JUST_FILLED, and non-empty
    /// or already marked cells end a branch. An enemy cell clears IsFillPossible, but other
    /// branches keep marking, which is why the caller refreshes CopyGrid before every attempt.
    /// Bounds checks keep x within 0 to MaxX-1 and y within 0 to MaxY-1.
    /// </summary>
    public void RecursFill(int x, int y)
    {
        if (CopyGrid[x, y] == CM_ENEMY)
        {
            IsFillPossible = false;
            return;
        }

        if (CopyGrid[x, y] == CM_EMPTY)
        {
            CopyGrid[x, y] = CM_JUST_FILLED;
            if (x >= 1)
                RecursFill(x - 1, y);
            if (x <= MaxX - 2)
                RecursFill(x + 1, y);

            if (y >= 1)
                RecursFill(x, y - 1);
            if (y <= MaxY - 2)
                RecursFill(x, y + 1);
        }
    }
    /// <summary>
    /// Heavy balls and harvesters take the current level's gap material.
    /// </summary>
    public Material GetWpMaterial()
    {
        return Gaps[upIndex];
    }
    /// <summary>
    /// Applies the level's materials and rebuilds the static and gap meshes from Grid; called after
    /// load and on the first logic frame.
    /// </summary>
    public void UpdateGapsAndStaticMesh()
    {
        if (TrisStatic != null)
        {           
            TrisStatic.gameObject.GetComponent<Renderer>().material = Up[upIndex];
            TrisStatic.GenerateMesh(Grid, MaxX, MaxY, CM_FILLED);
        }
        if (TrisGap != null)
        {
            GapPlane.GetComponent<Renderer>().material = Gaps[upIndex];
            TrisGap.gameObject.GetComponent<Renderer>().material = Gaps[upIndex];
            TrisGap.GenerateMesh(Grid, MaxX, MaxY, CM_EMPTY, CM_FILLED);
        }
    }
    /// <summary>
    /// Rebuilds all three meshes from Grid without changing any materials.
    /// </summary>
    public void UpdateAllMeshes()
    {

        if (TrisStatic != null)
        {
            TrisStatic.GenerateMesh(Grid, MaxX, MaxY, CM_FILLED);
        }
        if (TrisGap != null)
        {
            TrisGap.GenerateMesh(Grid, MaxX, MaxY, CM_EMPTY, CM_FILLED);
        }
        if (TrisDynamic != null)
        {
            TrisDynamic.GenerateMesh(Grid, MaxX, MaxY, CM_JUST_FILLED);
        }
    }

    void CalcJustFiled()
    {
        int JustFilled = 0;
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                if (FillGrid[x, y] == CM_JUST_FILLED)
                {
                    JustFilled++;
                }
            }
        }
        JustFilledNumber = JustFilled;

    }

    /// <summary>
    /// Returns the stored count and clears it, so a second call returns zero.
    /// </summary>
    public int GetJustFiled()
    {
        int res = JustFilledNumber;
        JustFilledNumber = 0;
        return res;
    }
    /// <summary>
    /// Adds one point per newly filled cell times ScoreScale, truncated: 41 cells on hard give
    /// (int)(41 * 1.5) = 61. The static and gap meshes are rebuilt from GridForStatic, the snapshot
    /// taken before the commit, and the dynamic mesh is rebuilt from the new cells in FillGrid.
    /// </summary>
    void FillSuccessful()
    {
        CalcJustFiled();
        Player.Score += (int)(JustFilledNumber * Settings.ScoreScale);
        JustFilledNumber = 0;
        AudioManager.instance.PlaySound(fillClip, Xonix.transform.position);
        TrisStatic.GenerateMesh(GridForStatic, MaxX, MaxY, CM_FILLED);
        TrisGap.GenerateMesh(GridForStatic, MaxX, MaxY, CM_EMPTY, CM_FILLED);
        TrisDynamic.gameObject.GetComponent<Renderer>().material = Up[upIndex];
        TrisDynamic.GenerateMesh(FillGrid, MaxX, MaxY, CM_JUST_FILLED);
    }

    //Converting latest "Fill" area to Wall
    void Grid_From_CopyGrid()
    {
        // Every CM_JUST_FILLED cell in CopyGrid becomes CM_FILLED in Grid; CopyGrid itself is left
        // as it is.
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                if (CopyGrid[x, y] == CM_JUST_FILLED)
                {
                    Grid[x, y] = CM_FILLED;
                }
            }
        }
    }

    /// <summary>
    /// Adds the same cells to FillGrid, which collects every region committed during one fill.
    /// </summary>
    void Fill_FromCopyGrid()
    {
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                if (CopyGrid[x, y] == CM_JUST_FILLED)
                {
                    FillGrid[x, y] = CM_JUST_FILLED;
                }
            }
        }
    }
    void InitGrids()
    {
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                //Fill temp grids
                FillGrid[x, y] = Grid[x, y];
                GridForStatic[x, y] = Grid[x, y];
            }
        }
    }

    /// <summary>
    /// Enemy world x and z are truncated to cell indices, which matches enemies being placed at
    /// cell centres: x 12.5 maps to cell 12.
    /// </summary>
    void MakeMapCopy()//Copy original to temporary CopyGrid)
    {
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                CopyGrid[x, y] = Grid[x, y];
            }
        }
        foreach (var o in Enemys)
        {
            if (o.affectFilling)
                CopyGrid[(int)o.transform.position.x, (int)o.transform.position.z] = CM_ENEMY;
        }
    }

    /// <summary>
    /// Only cells from 1 to MaxX-2 and 1 to MaxY-2 that are still empty qualify, so the outermost
    /// ring never passes this check.
    /// </summary>
    public bool IsPossibleToMove(int x, int y)
    {
        if(x >= 1 && x <= MaxX - 2 && y >= 1 && y <= MaxY - 2 && Grid[x, y] == CM_EMPTY)
            return true;
        return false;
    }

    /// <summary>
    /// Returns the first cell, in x-then-y scan order, whose closed square contains the player's x
    /// and z. On a shared edge the lower index wins, so x = 5.0 gives cell 4. Returns (0, 0) when
    /// nothing matches or Grid is null.
    /// </summary>
    public Vector2Int GetPlayerCurrentXY()
    {
        Vector2Int res = new Vector2Int(0,0);
        if (Grid != null)
        {
            for (var x = 0; x < MaxX; x++)
            {
                for (var y = 0; y < MaxY; y++)
                {
                    if (PointInsideSquare(x, x + 1, y, y + 1, Xonix.transform.position.x, Xonix.transform.position.z))
                    {
                        res.Set(x,y);
                        return res;
                    }
                }
            }
        }
        return res;
    }

    //Calculating is Xonix in edge and is possible to stop moving
    public bool CanPlayerStop()
    {
        // True when the player's x and z lie inside any non-empty cell, edges included.
        if (Grid != null)
        {
            for (var x = 0; x < MaxX; x++)
            {
                for (var y = 0; y < MaxY; y++)
                {
                    if (Grid[x, y] != CM_EMPTY)
                    {
                        if (PointInsideSquare(x, x + 1, y, y + 1, Xonix.transform.position.x, Xonix.transform.position.z))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Rebuilds TmpGrid each frame as Grid plus CM_NO_WAY on empty cells whose left and right, or
    /// lower and upper, neighbours are both filled. Each enemy then resolves its own collisions
    /// against this map.
    /// </summary>
    void BallsWallsCollision()
    {
        for (var x = 0; x < MaxX; x++)
        {
            for (var y = 0; y < MaxY; y++)
            {
                TmpGrid[x, y] = Grid[x, y];
            }
        }

        for (var x = 1; x < MaxX - 1; x++)
        {
            for (var y = 1; y < MaxY - 1; y++)
            {
                if (Grid[x, y] == CM_EMPTY && Grid[x - 1, y] == CM_FILLED && Grid[x + 1, y] == CM_FILLED)
                {
                    TmpGrid[x, y] = CM_NO_WAY;
                }
            }
        }

        for (var x = 1; x < MaxX - 1; x++)
        {
            for (var y = 1; y < MaxY-1; y++)
            {
                if (Grid[x, y] == CM_EMPTY && Grid[x, y - 1] == CM_FILLED && Grid[x, y + 1] == CM_FILLED)
                {
                    TmpGrid[x, y] = CM_NO_WAY;
                }
            }
        }
        foreach (var o in Enemys)
        {
            if (Grid != null)
                o.CollisionWithMap(this);
        }
    }

    /// <summary>
    /// The bounds are inclusive on all four sides.
    /// </summary>
    public bool PointInsideSquare(float left, float right, float bottom, float top, float x, float y)
    {
        if(left <= x && x <= right)
            if(bottom <= y && y <= top)
                return true;
        return false;
    }

    /// <summary>
    /// Returns the cell corner at floor height: (3, 4) maps to (3, 0, 4).
    /// </summary>
    public Vector3 GetPosition(int x, int y)
    {
        return new Vector3(x, 0f, y);
    }

    /// <summary>
    /// Returns the cell centre one unit up: (3, 4) maps to (3.5, 1, 4.5).
    /// </summary>
    public Vector3 GetPositionCorr(int x, int y)
    {
        return new Vector3(x + 0.5f, 1f, y + 0.5f);
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Stopping the logic, pausing the player and disabling the pause button keep the game frozen
    /// until a panel handler turns them back on.
    /// </summary>
    public void ShowGUIPanel()
    {
        Xonix.PauseTikTakSounds();
        StopLogic = true;
        Xonix.Pause();
        pauseBtn.interactable = false;
        pausePanel.Toggle();
    }
    public void ToMenu()
    {
        pauseBtn.interactable = true;
        StopLogic = false;
        sceneFader.FadeAndChangeScene("LevelSelect");
    }
    /// <summary>
    /// Sets the score back to zero. The order matters: LoadMap needs the fresh grids from ResetAll,
    /// and UpdateAllMeshes needs the loaded Grid.
    /// </summary>
    void Replay()
    {
        Player.Score = 0;

        StopLogic = false;
        BonusController.RemoveAll();
        ResetAll();
        LoadMap(LevelManager.CurrentLevel);
        Xonix.OnPlayerBorn();
        UpdateAllMeshes();
    }

    public void GameCompl_LevelSelect()
    {
        StopLogic = false;
        gComplPanel.Toggle();
        sceneFader.FadeAndChangeScene("LevelSelect");
    }
    public void Pause_LevelSelect()
    {
        pauseBtn.interactable = true;
        StopLogic = false;
        pausePanel.Toggle();
        sceneFader.FadeAndChangeScene("LevelSelect");
    }

    public void Pause_ContinueLevel()
    {
        Xonix.TitTakPaused = false;
        pauseBtn.interactable = true;
        StopLogic = false;
        pausePanel.Toggle();
    }
    public void Pause_ReplayLevel()
    {
        pauseBtn.interactable = true;
        BonusController.RemoveAll();
        pausePanel.Toggle();
        Replay();
    }
    //Level compled
    public void LevCompl_LevelSelect()
    {
        LevelManager.SaveLevels();//Current Level
        pauseBtn.interactable = true;
        StopLogic = false;
        levelComplPanel.Toggle(0);
        sceneFader.FadeAndChangeScene("LevelSelect");
    }
    public void LevCompl_ReplayLevel()
    {
        pauseBtn.interactable = true;
        StopLogic = false;
        BonusController.RemoveAll();
        levelComplPanel.Toggle(0);
        Replay();
    }
    /// <summary>
    /// Same reset and reload as Replay, but it keeps the score and first advances LevelManager to
    /// the next level.
    /// </summary>
    public void LevCompl_PlayNextLevel()
    {
        pauseBtn.interactable = true;
        StopLogic = false;
        BonusController.RemoveAll();
        LevelManager.Next();
        levelComplPanel.Toggle(0);
        ResetAll();
        LoadMap(LevelManager.CurrentLevel);
        Xonix.OnPlayerBorn();
        UpdateAllMeshes();
    }

    //Game Over
    public void GO_LevelSelect()
    {
        pauseBtn.interactable = true;
        StopLogic = false;
        goPanel.Toggle();
        sceneFader.FadeAndChangeScene("LevelSelect");
    }
    public void GO_ReplayLevel()
    {
        Xonix.ReplayLevel();
        pauseBtn.interactable = true;
        BonusController.RemoveAll();
        goPanel.Toggle();
        Replay();
    }

    /// <summary>
    /// Only StartEmpty is counted here; PersStartFilled is just zeroed.
    /// </summary>
    void GetPersentFirstTime()
    {
        PersStartFilled = 0;
        StartEmpty = 0;
        for (int x = 0; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                if (Grid[x, y] == CM_EMPTY)
                    StartEmpty++;
            }
        }

    }
    float GetPersent()
    {
        int Filled = 0;
        for (int x = 0; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                if (Grid[x, y] == CM_EMPTY)
                    Filled++;
            }
        }
        // Percent of the starting empty area now filled: with StartEmpty 2000 and 500 empty cells
        // left, 100 - 500 * 100 / 2000 = 75.
        return 100.0f - (Filled * 100.0f) / StartEmpty;
    }

    bool CheckLevelCompl()
    {
        int stars = 1;
        Persent = GetPersent();
        int targetPersent = 75;

        // Rescales so that 75 percent filled reads as 100; for example, 60 percent filled shows as
        // 80.
        Persent = 100.0f * Persent / targetPersent;
        if (Persent >= 100.0f)
        {
            isLevelCompl = true;
            // On the last level only the game-complete panel opens, and this branch does not set
            // StopLogic.
            if (LevelManager.IsGameCompleted())
            {
                GPServices.instance.ReportScore(Player.Score);
                gComplPanel.Toggle();
                Xonix.SetGameCompleted();
            }
            else
            {
                GPServices.instance.ReportScore(Player.Score);
                // Stars start at 1. One more is added when TimeTotal is under 60, and another when
                // the rescaled value passes 105, that is, more than 78.75 percent filled.
                if (Player.TimeTotal < 60)
                {
                    stars += 1;
                }
                if (Persent > 105)
                {
                    stars += 1;
                }
                isLevelCompl = true;
                Xonix.OnLevelCompl();
                pauseBtn.interactable = false;
                levelComplPanel.Toggle(stars);
                LevelManager.SaveLevels();
                Xonix.PauseTikTakSounds();
                StopLogic = true;
            }

            return true;
        }
        return false;
    }

}
