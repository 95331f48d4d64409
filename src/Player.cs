/*
 * Drives the player craft on a grid map. Keyboard keys or command strings set a movement state and
 * a velocity. Each frame, Update moves the craft along one axis, eases it toward the cell centre
 * on the other, and drops a waypoint object on each new cell it enters, building the trail held in
 * Way. The trail is later filled into the map by FillPlayerPath, or exploded when an enemy touches
 * the craft or the craft re-enters its own trail, which leads to OnPlayerDie. A static STATE value
 * sequences dying, falling, the respawn delay and rebirth, and also gates bonuses and the level
 * and game end.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Moved each frame to TouchInput.hitPoint at the top of Update, before the fade and state
    /// checks.
    /// </summary>
    public GameObject    tmpSphere;

    public Camera        mainCamera;

    public Renderer rend;

    public GameObject[] Fireworks;

    /// <summary>
    /// Orbit phase in radians for the game-completed flight; Update advances it by one per second.
    /// </summary>
    private float angle;

    /// <summary>
    /// Seconds spent in cmGameCompleted; past 20 the map is sent back to the menu.
    /// </summary>
    private float goShowTime;
    /// <summary>
    /// Seconds since the last firework; it is reset after each spawn, so one firework appears about
    /// every half second.
    /// </summary>
    private float fwRunTime;

    public AudioClip[] FwExpl;

    public AudioClip    LevCmpClip;

    /// <summary>
    /// While true, the low-time check in Update neither starts nor stops the ticking loop;
    /// StopSounds and PauseTikTakSounds set it and Reset clears it.
    /// </summary>
    public bool TitTakPaused;

    /// <summary>
    /// Seconds left below which the ticking loop plays; above it the loop is stopped.
    /// </summary>
    const float lowTime = 50;

    /// <summary>
    /// Update integrates velocity and lays trail only in the cmMove states. cmDestruction,
    /// cmAwaitBorning and cmBorning follow each other in that order after a death.
    /// </summary>
    private enum STATE
    {
        cmIdle,
        cmMoveLeft,
        cmMoveRight,
        cmMoveUp,
        cmMoveDown,
        cmDestruction,
        cmBorning,
        cmAwaitBorning,
        cmLevelCompleted,
        cmGameOverPrepare,
        cmGameOver,
        cmGameCompleted,
    }

    /// <summary>
    /// Base flight height; hoverHeight is added on top of it while idle or moving.
    /// </summary>
    private float       InitialYp = 1.0f;
    /// <summary>
    /// Static countdown in seconds, shared with other classes. Update caps it at 60 and floors it
    /// at 0, and reaching 0 enters cmGameOverPrepare.
    /// </summary>
    public  static float TimeLeft = 0;
    /// <summary>
    /// Adds up every frame in which logic runs; Reset sets it back to 0.
    /// </summary>
    public  static float TimeTotal;

    public UnityEngine.UI.Text TimeText;

    public  static int  Score;
    public  UnityEngine.UI.Text ScoreText;

    /// <summary>
    /// Starts at 3 and drops by one when the falling craft reaches the ground; at 0, Update
    /// switches to cmGameOverPrepare.
    /// </summary>
    private int         Lifes;
    public  UnityEngine.UI.Text LifesText;

    /// <summary>
    /// Ticked every frame in Update; PlayerSpeed.Value scales movement speed and rotor spin.
    /// </summary>
    public static BonusData        EnemySpeed;
    public static BonusData        PlayerSpeed;
    /// <summary>
    /// Update adds the GetValue results of PlayerLife, PlayerScoreBonus and PlayerTime to lives,
    /// score and time every frame, and uses CameraSlope.Value as the camera distance.
    /// </summary>
    public static SingleUseBonusData        CameraSlope;
    public static SingleUseBonusData        PlayerTime;
    public static SingleUseBonusData        PlayerLife;
    public static SingleUseBonusData        PlayerScoreBonus;
    /// <summary>
    /// Seconds spent in cmAwaitBorning; rebirth happens once it passes 2.
    /// </summary>
    private       float         deathDelay;
    /// <summary>
    /// Set on the first enemy contact, so later trigger events in the same life neither explode the
    /// trail nor call OnPlayerDie again; OnPlayerBorn and Reset clear it.
    /// </summary>
    private bool                AlreadyCollided;

    /// <summary>
    /// During the death and rebirth falls, dVel is a constant acceleration added to vel every
    /// frame. During grid movement, vel is the direction times playerSpeed and dVel is not read.
    /// </summary>
    private Vector3             vel;
    private Vector3             dVel;

    /// <summary>
    /// Static, so PossibleToGetBonus can read it without an instance, and every Player shares it.
    /// </summary>
    private static STATE        State;

    public BaseMap Map;

    /// <summary>
    /// Prefab cloned for each trail cell; its renderer material is replaced with the map's current
    /// waypoint material before each clone.
    /// </summary>
    public WayPoint             CubeWp;
    public Material             WpMaterial;

    /// <summary>
    /// Current grid cell, taken from Map on each movement frame. prev_x and prev_y hold the last
    /// cell that received a waypoint, and AddToPath compares against them so each new cell gets one
    /// waypoint.
    /// </summary>
    public int x;
    public int y;
    public int prev_x;
    public int prev_y;

    /// <summary>
    /// World positions of cells (MaxX-1, MaxY-1) and (0, 0), computed once in Start when Map is
    /// found; movement is clamped to them.
    /// </summary>
    Vector3 URBound;
    Vector3 DLBound;
    /// <summary>
    /// True while a direction is held. FillPlayerPath stops the craft only when it is false.
    /// </summary>
    bool    isCtrlKeyPressed;

    public float playerSpeed;
    /// <summary>
    /// Grows by MarkDestSpeed times deltaTime on each VisualMarkAsDestroyed call; Start sets it to
    /// 0.
    /// </summary>
    float    vt;
    public float MarkDestSpeed;

    /// <summary>
    /// Trail cells in the order visited, each with its waypoint object; emptied on rebirth,
    /// destruction and ClearPlayerPath.
    /// </summary>
    public  List<WayNode>       Way;

    public Transform            mdlRotor;
    public Transform            mdlBody;

    /// <summary>
    /// Eases 5% toward 3 on each AddWayPoint call and 10% toward 0 per idle frame. It lifts the
    /// craft, sets the waypoint and target heights, and speeds up the rotor.
    /// </summary>
    private float               hoverHeight;

    public GameObject           wayExplParticle;
    public GameObject           playerExplParticle;

    public AudioSource          AudioSrc;
    /// <summary>
    /// Records whether the ticking loop was started, so Play and Stop are issued once each time the
    /// timer crosses lowTime.
    /// </summary>
    bool                        IsTikTakPlayed = false;
    public AudioSource          TimeAudioSrc;

    public AudioClip            timeClip;
    public AudioClip            rotorClip;
    public AudioClip            wayDestrClip;
    public AudioClip            playerExplClip;
    public AudioClip            playerCollisionClip;

    /// <summary>
    /// Makes AudioSrc.Play run once per movement start; StopMovement, FillPlayerPath and rebirth
    /// clear it.
    /// </summary>
    private bool                isMoved;

    public UnityEngine.UI.Text  pKey;

    // Start is called before the first frame update
    void Start()
    {

        // Starts the first life with zero score and three lives.
        Score             = 0;

        angle             = 0;

        goShowTime        = 0;
        fwRunTime         = 0;
        IsTikTakPlayed    = false;
        Lifes             = 3;
        Way               = new List<WayNode>();

        // The map is found by tag. If that object has no BaseMap, the bounds below stay at zero.
        GameObject ms     = GameObject.FindWithTag("MapTag");
        Map               = ms.GetComponent<BaseMap>();

        if (Map != null)
        {
            URBound = Map.GetPositionCorr(Map.MaxX - 1, Map.MaxY - 1);
            DLBound = Map.GetPositionCorr(0, 0);
        }

        vt = 0;

        GameObject mc     = GameObject.FindWithTag("MainCamera");
        mainCamera        = mc.GetComponent<Camera>();

        // Both sources loop, so the rotor and ticking sounds keep playing until they are stopped.
        AudioSrc.loop     = true;
        AudioSrc.Stop();
        AudioSrc.clip     = rotorClip;

        TimeAudioSrc.loop = true;
        TimeAudioSrc.Stop();
        TimeAudioSrc.clip = timeClip;

        // Reset clears bonuses and the timer before OnPlayerBorn drops the craft in at the start
        // cell.
        Reset();
        OnPlayerBorn();
    }
    /// <summary>
    /// Grants one life and a full 60-second timer, then respawns. OnPlayerBorn sets cmBorning,
    /// which leaves any game-over state.
    /// </summary>
    public void RewardContinueLevel()
    {
        Lifes++;
        TimeAudioSrc.Stop();
        TimeLeft = 60;
        OnPlayerBorn();
    }

    /// <summary>
    /// Clearing IsTikTakPlayed lets the ticking restart once TitTakPaused is cleared while time is
    /// still under lowTime.
    /// </summary>
    public void PauseTikTakSounds()
    {
        TitTakPaused   = true;
        IsTikTakPlayed = false;
        TimeAudioSrc.Stop();
    }

    /// <summary>
    /// Resets all six static bonus objects; it runs on every rebirth and from Reset, so bonuses end
    /// with each life.
    /// </summary>
    void StopAllBonuses()
    {
        EnemySpeed.Reset();
        PlayerSpeed.Reset();
        CameraSlope.Reset();
        PlayerTime.Reset();
        PlayerLife.Reset();
        PlayerScoreBonus.Reset();
    }

    public void StopSounds()
    {
        // Setting TitTakPaused keeps Update's low-time check from restarting the ticking.
        TitTakPaused = true;
        AudioSrc.Stop();
        TimeAudioSrc.Stop();
    }
    /// <summary>
    /// Prepares a new attempt without touching lives, score or State; ReplayLevel also restores
    /// lives to 3.
    /// </summary>
    public void Reset()
    {
        StopAllBonuses();
        TitTakPaused = false;
        AlreadyCollided = false;
        TimeAudioSrc.Stop();
        TimeLeft = 60;
        TimeTotal = 0;
    }

    public void ReplayLevel()
    {
        Reset();
        Lifes = 3;
    }


    public void IncLifes()
    {
        Lifes++;
    }

    public bool IsGameOver()
    {
        // True only after GameOverFirstCall has moved the state on from cmGameOverPrepare.
        if (State == STATE.cmGameOver)
        {
            return true;
        }
        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Enemy contact is ignored during a death fall, after game over and after game completion.
        if (State == STATE.cmGameCompleted || State == STATE.cmGameOver || State == STATE.cmDestruction)
            return;

        if (other.gameObject.CompareTag("EnemyTag") && AlreadyCollided == false)
        {
            // Flagged before exploding the trail so that overlapping enemy triggers count as one
            // death.
            AlreadyCollided = true;
            DestroyAllWay();
            OnPlayerDie();
        }
    }
    /// <summary>
    /// Returns true only on the first call after Update enters cmGameOverPrepare, switching to
    /// cmGameOver and silencing sounds. Later calls return false, so a caller can run its game-over
    /// handling once.
    /// </summary>
    public bool GameOverFirstCall()
    {
        if (State == STATE.cmGameOverPrepare)
        {
            StopSounds();
            State = STATE.cmGameOver;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reset stops the ticking and restores the timer. cmLevelCompleted makes Update lift the craft
    /// to height 10 and blocks input and movement.
    /// </summary>
    public void OnLevelCompl()
    {
        StopSounds();
        AudioManager.instance.PlaySound(LevCmpClip, transform.position);
        Reset();
        State = STATE.cmLevelCompleted;
    }

    public void SetGameCompleted()
    {
        // Switches Update to the orbiting firework show; the static flag tells BonusController the
        // game is over.
        State = STATE.cmGameCompleted;
        BonusController.IsGameCompleted     = true;
    }

    void OnGUI()
    {
    }


    void FixedUpdate()
    {
    }

    /// <summary>
    /// Adds a waypoint only when the cell differs from the last recorded one. Example: with trail
    /// (32,1),(32,2),(33,2),(33,1), moving left into (32,1) finds a match, and unless the map
    /// settings allow crossing, the trail explodes and the player dies instead.
    /// </summary>
    private void AddToPath()
    {
        if ((x != prev_x) || (y != prev_y))
        {
            bool save_check = false;

            for (int i = 0; i < Way.Count; i++)
            {
                if (Way[i].p.x == x && Way[i].p.y == y)
                {
                    save_check = true;
                    break;
                }
            }

            if ((save_check == true) && !BaseMap.Settings.PossibleCrossWay)
            {
                CollideWithOwnWay();
                return;
            }

            Vector3 wp    = Map.GetPositionCorr(x, y);
            // The waypoint sits at hoverHeight above the cell, not at the craft's own height.
            wp            = new Vector3(wp.x, hoverHeight, wp.z);


            // The prefab's material is changed before cloning, so the clone starts with the map's
            // current waypoint material.
            CubeWp.gameObject.GetComponent<Renderer>().material = Map.GetWpMaterial();

            WayPoint sqb  = Instantiate(CubeWp, wp, CubeWp.transform.rotation);
            Way.Add(new WayNode(new Vector2Int(x, y), sqb));

            // Updating prev_x and prev_y here means later frames in the same cell add nothing.
            prev_x        = x;
            prev_y        = y;

        }

    }

    /// <summary>
    /// Spawns an explosion effect at pos in the current waypoint material and removes it after 4
    /// seconds. Its rotation turns forward toward the vector pos plus 12 up, measured from the
    /// world origin.
    /// </summary>
    void ExplodeWay_1Piece(Vector3 pos)
    {
        Vector3  up      = pos + new Vector3(0, 12, 0);
        Quaternion rot   = Quaternion.FromToRotation(Vector3.forward, up);

        wayExplParticle.gameObject.GetComponent<Renderer>().material = Map.GetWpMaterial();

        GameObject sqb = Instantiate(wayExplParticle, pos, rot);
        Destroy(sqb,   4.0f);
    }

    /// <summary>
    /// Explodes each waypoint not yet flagged (flagged ones already exploded when they were
    /// marked), destroys all waypoint objects, plays the trail sound and empties Way.
    /// </summary>
    void DestroyWay()
    {
        for (int i = 0; i < Way.Count; i++)
        {
            if (Way[i].WayPointInstance.flag == false)
            {
                ExplodeWay_1Piece(Way[i].WayPointInstance.transform.position);
            }

            if (Way[i].WayPointInstance != null)
            {
                if (Way[i].WayPointInstance.gameObject != null)
                {
                    Destroy(Way[i].WayPointInstance.gameObject);
                }
            }

        }

        AudioManager.instance.PlaySound(wayDestrClip, transform.position);

        Way.Clear();
    }

    /// <summary>
    /// Same as DestroyWay but silent. CollideWithOwnWay plays the sound after calling it, while the
    /// enemy-contact path does not.
    /// </summary>
    void DestroyAllWay()
    {
        for (int i = 0; i < Way.Count; i++)
        {

            if (Way[i].WayPointInstance.flag == false)
            {
                ExplodeWay_1Piece(Way[i].WayPointInstance.transform.position);
            }
            Destroy(Way[i].WayPointInstance.gameObject);
        }

        Way.Clear();
    }

    void CollideWithOwnWay()
    {

        DestroyAllWay();

        AudioManager.instance.PlaySound(wayDestrClip, transform.position);

        OnPlayerDie();
    }

    /// <summary>
    /// Spreads damage along the trail once per movement frame. Each flagged waypoint flags, hides
    /// and explodes its unflagged neighbours, but at most one backward and one forward per call, so
    /// damage creeps one cell each way per frame. Example: with seven waypoints and only index 2
    /// flagged, i=2 flags indices 1 and 3, and later i values spread no further this frame.
    /// </summary>
    public void VisualMarkAsDestroyed()
    {
        vt += MarkDestSpeed * Time.deltaTime;

        bool pv_checked = false;
        bool nx_checked = false;

        // The loop ends at Count-2 so that Way[i+1] stays in range; with fewer than two waypoints
        // it does nothing.
        for (int i = 0; i < (Way.Count - 1); i++)
        {
            // Once damage reaches the second-to-last waypoint, the whole trail blows up and the
            // player dies.
            if (i == (Way.Count - 2))
            {
                if (Way[i].WayPointInstance.flag == true)
                {
                    DestroyWay();
                    OnPlayerDie();
                    break;
                }
            }

            if (i > 0)
            {
                if (Way[i].WayPointInstance.flag == true)
                {
                    if (Way[i - 1].WayPointInstance.flag == false && pv_checked == false)
                    {
                        Way[i - 1].WayPointInstance.SetFlagged();
                        Way[i - 1].WayPointInstance.SetDestroyed();

                        // Hidden at once; the object itself is destroyed later with the rest of
                        // the trail.
                        Way[i - 1].WayPointInstance.gameObject.active = false;
                        pv_checked = true;

                        ExplodeWay_1Piece(Way[i - 1].WayPointInstance.transform.position);
                    }
                }
            }
            if (Way[i].WayPointInstance.flag == true)
            {
                if (Way[i + 1].WayPointInstance.flag == false && nx_checked == false)
                {
                    Way[i + 1].WayPointInstance.SetFlagged();
                    Way[i + 1].WayPointInstance.SetDestroyed();

                    Way[i + 1].WayPointInstance.gameObject.active = false;
                    nx_checked = true;

                    ExplodeWay_1Piece(Way[i + 1].WayPointInstance.transform.position);
                }
            }
        }

        // A non-empty trail that is flagged in full also kills the player; a single unflagged
        // waypoint keeps it alive.
        if (Way.Count > 0)
        {
            for (int i = 0; i < Way.Count; i++)
            {
                if (Way[i].WayPointInstance.flag == false)
                {
                    return;
                }
            }

            OnPlayerDie();
        }
    }
    //======================================================

    public bool IsWayDestroyed()
    {
        return false;
    }

    /// <summary>
    /// Starts the death fall. vel begins at 35 upward and dVel pulls down by 45 per second squared
    /// with a random sideways drift of up to 5, so the craft first rises about 35²/(2·45) ≈ 13.6
    /// units. Update explodes it once it drops below ground height.
    /// </summary>
    public void StartDestroy()
    {

        dVel.Set(Random.Range(-5.0f, 5.0f), -45.0f, Random.Range(-5.0f, 5.0f));
        vel.Set(0, 35.0f, 0);
        State = STATE.cmDestruction;

        AudioManager.instance.PlaySound(playerCollisionClip, transform.position);
    }

    /// <summary>
    /// Respawns at cell (32, 0), 20 units above it, with zero velocity and a downward acceleration
    /// of 30. Update's cmBorning branch lets it fall, then switches to cmIdle.
    /// </summary>
    public void OnPlayerBorn()
    {
        AlreadyCollided   = false;

        StopAllBonuses();
        // Removes any trail objects left from the previous life.
        foreach (WayNode wp in Way)
        {
            Destroy(wp.WayPointInstance.gameObject);
        }
        Way.Clear();

        AudioSrc.Stop();

        isCtrlKeyPressed    = false;


        deathDelay          = 0;

        rend                = GetComponent<Renderer>();
        rend.enabled        = true;

        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = true;
        }

        x                   = 32;
        y                   = 0;

        // prev_x and prev_y equal the start cell, so the start cell itself gets no waypoint.
        prev_x              = 32;
        prev_y              = 0;

        transform.position  = Map.GetPositionCorr(x, y);
        transform.position += new Vector3(0, 20.0f, 0);

        dVel.Set(0, -30.0f, 0);
        vel.Set(0, 0, 0);

        State     = STATE.cmBorning;

        isMoved   = false;
        Way.Clear();
    }

    public void OnPlayerDie()
    {
        // Destruction starts only from a living state, so repeat calls during a fall or game over
        // just stop the rotor sound. Map.RemoveEnemys is called repeatedly until it returns true.
        if (State != STATE.cmDestruction && State != STATE.cmGameOver && State != STATE.cmGameOverPrepare)
        {
            StartDestroy();
            while (!Map.RemoveEnemys()) ;
        }

        AudioSrc.Stop();
    }

    /// <summary>
    /// Commits the trail. Unflagged waypoints become filled map cells, flagged ones are only
    /// destroyed, then the map rebuilds its gaps and mesh. Way is left as it is; ClearPlayerPath
    /// empties it.
    /// </summary>
    public void FillPlayerPath()
    {
        isMoved = false;

        foreach (WayNode wp in Way)
        {
            if (wp.WayPointInstance.flag == true)
            {
                if (wp.WayPointInstance != null)
                {
                    if (wp.WayPointInstance.gameObject != null)
                    {
                        Destroy(wp.WayPointInstance.gameObject);
                    }
                }
                continue;
            }
            Map.SetFilled(wp.p.x, wp.p.y);
        }

        Map.UpdateGapsAndStaticMesh();

        AudioSrc.Stop();


        // If the direction is still held, the craft keeps moving after filling.
        if (isCtrlKeyPressed == false)
        {
            StopMovement();
        }
    }

    /// <summary>
    /// Destroys every waypoint object that still exists, then empties Way.
    /// </summary>
    public void ClearPlayerPath()
    {
        foreach (WayNode wp in Way)
        {
            if (wp.WayPointInstance != null)
            {
                if (wp.WayPointInstance.gameObject != null)
                {
                    Destroy(wp.WayPointInstance.gameObject);
                }
            }

        }
        Way.Clear();

    }

    /// <summary>
    /// Ignores cells the map reports as blocked. Otherwise it records the cell, eases hoverHeight
    /// 5% toward 3, and starts the rotor loop on the first call after a stop if sound is on.
    /// </summary>
    void AddWayPoint(int x, int y)
    {
        if (Map != null)
        {
            if (Map.IsPossibleToMove(x ,y) == false)
            {
                return;
            }
        }

        AddToPath();

        hoverHeight = Mathf.Lerp(hoverHeight, 3.0f, 0.05f);

        if(isMoved == false)
        {
            isMoved = true;
            if (AudioManager.SoundOn == 1)
            {
                AudioSrc.Play();
            }
        }

    }

    public bool IsWayExist()
    {
        if (Way.Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool HitLeftRight()
    {
        // True when the current row equals the row of the last recorded cell.
        if (y == prev_y)
        {
            return true;
        }
        return false;
    }
    public bool HitUpDown()
    {
        // True when the current column equals the column of the last recorded cell.
        if (x == prev_x)
        {
            return true;
        }
        return false;
    }

    void OnChangeDirectionOrStop()
    {
    }

    void SetupOnBeginMovement()
    {
        isCtrlKeyPressed    = true;
    }

    /// <summary>
    /// If a frame's step exceeds 1 unit, it is replaced by one unit along vel's direction. Example:
    /// speed 40 at deltaTime 0.05 would move 2 units, but the craft moves 1.
    /// </summary>
    void WayGapesCheck(Vector3 oldPos)
    {
        if (Vector3.Distance(oldPos, transform.position) > 1.0f)
        {
            transform.position = oldPos;
            transform.position += vel.normalized;
        }
    }

    /// <summary>
    /// Static check for other classes: bonuses can be collected only while the craft is idle or
    /// moving.
    /// </summary>
    public static bool PossibleToGetBonus()
    {
        if (State == STATE.cmIdle   ||
            State == STATE.cmMoveLeft ||
            State == STATE.cmMoveRight ||
            State == STATE.cmMoveUp  ||
            State == STATE.cmMoveDown)  
        {
            return true;
        }

        return false;
    }

    void Update()
    {
        tmpSphere.transform.position = TouchInput.hitPoint;

        // Nothing below runs while a scene fade-out is in progress.
        if (SceneFader.FadeInProgress)
            return;

        // The game-completed show orbits an ellipse centred at (32, 24), 30 wide in x and 15 in z,
        // at height 6. The craft eases 2.5% per frame toward the orbit point, a random firework
        // fires every half second, and after 20 seconds the map returns to the menu.
        if (State == STATE.cmGameCompleted)
        {
            goShowTime += Time.deltaTime;
            fwRunTime  += Time.deltaTime;

            if (goShowTime > 20.0f)
            {
                Map.ToMenu();
            }

            mdlRotor.transform.RotateAround(new Vector3(0, 1, 0), Time.deltaTime * 10);
            angle += Time.deltaTime * 1.0f;

            float Rad            = 30;

            Vector3 pos          = new Vector3(32 + Mathf.Sin(angle) * Rad, 6, 24 + Mathf.Cos(angle) * Rad * 0.5f);

            float lv             = 0.025f;
            Vector3 newP         = new Vector3
            {
                x = Mathf.Lerp(transform.position.x, pos.x, lv),
                y = Mathf.Lerp(transform.position.y, pos.y, lv),
                z = Mathf.Lerp(transform.position.z, pos.z, lv)
            };

            transform.position   = newP;

            if (fwRunTime > 0.5f)
            {
                Vector3 rp       = new Vector3(Random.Range(3, 60), 1, Random.Range(3, 44));

                int i            = Random.RandomRange(0, Fireworks.Length);

                GameObject child = Instantiate(Fireworks[i], rp, Quaternion.identity);

                Destroy(child, 10.0f);

                AudioManager.instance.PlaySound(FwExpl[Random.Range(0,FwExpl.Length)], transform.position);

            fwRunTime = 0;
            }

            return;

        }

        // Zero lives or zero time enters cmGameOverPrepare once; GameOverFirstCall completes the
        // switch to cmGameOver.
        if (Lifes == 0 && (State != STATE.cmGameOver && State != STATE.cmGameOverPrepare))
        {
            State     = STATE.cmGameOverPrepare;
        }

        if (TimeLeft <= 0 && (State != STATE.cmGameOver && State != STATE.cmGameOverPrepare))
        {
            State     = STATE.cmGameOverPrepare;
            TimeAudioSrc.Stop();
        }


            // Starts ticking when the timer drops below lowTime and stops it when time rises above
            // it, each once per crossing.
            if (TitTakPaused == false)
            {
                if (TimeLeft < lowTime && IsTikTakPlayed == false)
                {
                    IsTikTakPlayed = true;
                    TimeAudioSrc.Play();
                }
                if ((TimeLeft > lowTime) && IsTikTakPlayed == true)
                {
                    IsTikTakPlayed = false;
                    TimeAudioSrc.Stop();
                }
            }


        EnemySpeed.Update();
        PlayerSpeed.Update();


        if (CameraSlope.GetValue() > 0)
        {
                mainCamera.PrepareRotation();
        }

        // Rotor spin grows with hover height and player speed: at hoverHeight 3 and
        // PlayerSpeed.Value 1 it turns at 65 per second, against 5 when resting.
        mdlRotor.transform.RotateAround(new Vector3(0, 1, 0), Time.deltaTime * (5.0f + 20.0f * hoverHeight*PlayerSpeed.Value));
        mdlBody.transform.RotateAround(new Vector3(0, -1, 0), Time.deltaTime);

        // This rise to height 10 at 4 units per second runs even while StopLogic is set.
        if(State == STATE.cmLevelCompleted)
        {
            if (transform.position.y < 10.0f)
            {
                transform.position += new Vector3(0, 4.0f * Time.deltaTime, 0);
            }
        }

        // While BaseMap.StopLogic is set, everything below is skipped, which freezes the timer,
        // score and movement.
        if (BaseMap.StopLogic == true)
        {
            return;
        }

        mainCamera.SetDistance(CameraSlope.Value);

        Lifes       += PlayerLife.GetValue();
        Score       += PlayerScoreBonus.GetValue();
        TimeLeft    += PlayerTime.GetValue();
        

        // A time bonus that lifts the timer back over lowTime silences the ticking.
        if(TimeLeft>lowTime)
        {
            IsTikTakPlayed = false;
            TimeAudioSrc.Stop();
        }

        // The cap is applied after bonuses. Example: 55 + 10 = 65 is cut to 60, then this frame's
        // deltaTime is subtracted.
        if (TimeLeft > 60)
        {
            TimeLeft = 60;
        }

        TimeLeft -= Time.deltaTime;
        TimeTotal += Time.deltaTime;
        if (TimeLeft < 0)
        {
            TimeLeft = 0;
        }

        TimeText.text    = TimeLeft.ToString("0");
        LifesText.text   = Lifes.ToString("0");

        // Whatever Map.GetJustFiled returns is added to the score every frame.
        Score += Map.GetJustFiled();
        ScoreText.text = Score.ToString();

        if (State == STATE.cmIdle)
        {
            // While idle, hover decays 10% per frame toward 0.
            hoverHeight = Mathf.Lerp(hoverHeight, 0.0f, 0.1f);
            transform.position = new Vector3(transform.position.x, InitialYp + hoverHeight, transform.position.z);
        }

        // The falling craft moves under vel and dVel, with x kept in 1..62 and z in 1..46. Below
        // twice BoxHalfH it explodes, loses a life, hides all renderers and enters cmAwaitBorning.
        if (State == STATE.cmDestruction)    //-----------------------
        {
            if (transform.position.y < (BaseMap.BoxHalfH*2.0f))
            {
                Vector3 up      = transform.position + new Vector3(0, 120, 0);
                Quaternion rot  = Quaternion.FromToRotation(Vector3.forward, up);

                GameObject child = Instantiate(playerExplParticle, transform.position, rot);

                Destroy(child, 10.0f);

                Lifes--;
                AudioManager.instance.PlaySound(playerExplClip, transform.position);

                State = STATE.cmAwaitBorning;

                rend.enabled = false;

                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    r.enabled = false;
                }
            }
            else
            {
                transform.position += vel * Time.deltaTime;
                vel                += dVel * Time.deltaTime;
                if (transform.position.x < 1.0f)
                {
                    transform.position = new Vector3(1.0f, transform.position.y, transform.position.z);
                }
                if (transform.position.x > 62.0f)
                {
                    transform.position = new Vector3(62.0f, transform.position.y, transform.position.z);
                }
                if (transform.position.z < 1.0f)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 1.0f);
                }
                if (transform.position.z > 46.0f)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 46.0f);
                }
            }
        }
        else if (State == STATE.cmAwaitBorning)
        {
            // Waits 2 seconds after the explosion before respawning.
            deathDelay += Time.deltaTime;

            if (deathDelay > 2.0f)
            {
                deathDelay     = 0;
                State          = STATE.cmBorning;
                OnPlayerBorn();
            }
        }
        else if (State == STATE.cmBorning)
        {
            // Falls from the spawn height until it reaches twice BoxHalfH, then becomes idle.
            transform.position     += vel * Time.deltaTime;
            vel                    += dVel * Time.deltaTime;
            if (transform.position.y < (BaseMap.BoxHalfH*2.0f))
            {
                State              = STATE.cmIdle;
            }
        }
        else                               
        {
            // The grid cell comes from the map's reading of the craft's position, not from the
            // integer fields.
            Vector2Int p           = Map.GetPlayerCurrentXY();
            x                      = p.x;
            y                      = p.y;

            Vector3 wp             = Map.GetPositionCorr(x, y) + new Vector3(0, hoverHeight * 10.0f, 0);

            float lv               = 0.025f;
            Vector3 oldPos         = transform.position;

            // Each direction advances along its axis by vel times PlayerSpeed.Value, limits the
            // step, eases the other axis 2.5% per frame toward the cell centre, stops at the map
            // edge, and records the cell.
            if (State == STATE.cmMoveLeft)
            {
                transform.position += vel * Time.deltaTime * PlayerSpeed.Value;
                WayGapesCheck(oldPos);

                Vector3 newP = new Vector3
                {
                    x = transform.position.x,
                    y = InitialYp + hoverHeight,
                    z = Mathf.Lerp(transform.position.z, wp.z, lv)
                };

                // Stops just inside the corner cell's position so the craft never leaves the grid.
                if (newP.x < DLBound.x)
                {
                    newP.x = DLBound.x + 0.01f;
                    StopMovement();
                }
                transform.position = newP;
                AddWayPoint(x, y);
            }

            if (State == STATE.cmMoveRight)
            {
                transform.position += vel * Time.deltaTime * PlayerSpeed.Value;
                WayGapesCheck(oldPos);

                Vector3 newP = new Vector3
                {
                    x = transform.position.x,
                    y = InitialYp + hoverHeight,
                    z = Mathf.Lerp(transform.position.z, wp.z, lv)
                };

                if (newP.x > URBound.x)
                {
                    newP.x = URBound.x - 0.01f;
                    StopMovement();
                }
                transform.position = newP;
                AddWayPoint(x, y);
            }

            if (State == STATE.cmMoveUp)
            {
                transform.position += vel * Time.deltaTime * PlayerSpeed.Value;
                WayGapesCheck(oldPos);

                Vector3 newP = new Vector3
                {
                    x = Mathf.Lerp(transform.position.x, wp.x, lv),
                    y = InitialYp + hoverHeight,
                    z = transform.position.z
                };

                if (newP.z > URBound.z)
                {
                    newP.z = URBound.z - 0.01f;
                    StopMovement();
                }
                transform.position = newP;
                AddWayPoint(x, y);
            }

            if (State == STATE.cmMoveDown)
            {
                transform.position += vel * Time.deltaTime * PlayerSpeed.Value;
                WayGapesCheck(oldPos);

                Vector3 newP = new Vector3
                {
                    x = Mathf.Lerp(transform.position.x, wp.x, lv),
                    y = InitialYp + hoverHeight,
                    z = transform.position.z
                };

                if (newP.z < DLBound.z)
                {
                    newP.z = DLBound.z + 0.01f;
                    StopMovement();
                }

                transform.position = newP;
                AddWayPoint(x, y);
            }

            // This branch is also reached in the level-completed and game-over states; those skip
            // key input and trail damage.
            if (State == STATE.cmAwaitBorning  || State == STATE.cmDestruction || State == STATE.cmBorning ||
                State == STATE.cmLevelCompleted || State == STATE.cmGameOverPrepare || State == STATE.cmGameOver)
            {
                return;
            }

            // Arrow keys follow the same rules as AcceptMoveCmd. When the map says the craft can't
            // stop, reversing is refused by returning from Update, which also skips trail damage
            // for that frame. Moves past the grid edge are ignored.
            if (Input.GetKeyDown("up"))
            {
                if (Map.CanPlayerStop() == false)
                {
                    if (State == STATE.cmMoveDown)
                        return;
                }

                if (y < (Map.MaxY - 1))
                {
                    State = STATE.cmMoveUp;
                    vel.Set(0, 0, playerSpeed);
                    SetupOnBeginMovement();
                }
            }
            if (Input.GetKeyDown("down"))
            {
                if (Map.CanPlayerStop() == false)
                {
                    if (State == STATE.cmMoveUp)
                        return;
                }

                if (y > 0)
                {
                    State = STATE.cmMoveDown;
                    vel.Set(0, 0, -playerSpeed);
                    SetupOnBeginMovement();
                }
            }
            if (Input.GetKeyDown("left"))
            {
                if (Map.CanPlayerStop() == false)
                {
                    if (State == STATE.cmMoveRight)
                        return;
                }

                if (x > 0)
                {
                    State = STATE.cmMoveLeft;
                    vel.Set(-playerSpeed, 0, 0);
                    SetupOnBeginMovement();
                }
            }
            if (Input.GetKeyDown("right"))
            {
                if (Map.CanPlayerStop() == false)
                {
                    if (State == STATE.cmMoveLeft)
                        return;
                }

                if (x < (Map.MaxX - 1))
                {
                    State = STATE.cmMoveRight;
                    vel.Set(playerSpeed, 0, 0);
                    SetupOnBeginMovement();
                }
            }

            if (State == STATE.cmMoveLeft)
            {
                // Releasing the key clears isCtrlKeyPressed, so the next FillPlayerPath will stop
                // the craft.
                if (Input.GetKeyUp("left"))
                {
                    isCtrlKeyPressed = false;
                    CheckStop();
                }
            }

            if (State == STATE.cmMoveRight)
            {
                if (Input.GetKeyUp("right"))
                {
                    isCtrlKeyPressed = false;
                    CheckStop();
                }
            }

            if (State == STATE.cmMoveUp)
            {
                if (Input.GetKeyUp("up"))
                {
                    isCtrlKeyPressed = false;
                    CheckStop();
                }
            }

            if (State == STATE.cmMoveDown)
            {
                if (Input.GetKeyUp("down"))
                {
                    isCtrlKeyPressed = false;
                    CheckStop();
                }
            }

            // Trail damage spreads one step per frame from here.
            VisualMarkAsDestroyed();

        }
    }

    void CheckStop()
    {
    }

//-------------------------------------------
    public void AcceptMoveCmd(string Cmd)
    {
        // Applies a command string: "Up", "Down", "Left", "Right" or "Stop", and any other string
        // does nothing. Commands are dropped while logic is stopped or outside the idle and moving
        // states.
        if (BaseMap.StopLogic == true)
        {
            return;
        }

        if(State == STATE.cmLevelCompleted ||
           State == STATE.cmGameOverPrepare ||
           State == STATE.cmAwaitBorning ||
           State == STATE.cmDestruction ||
           State == STATE.cmBorning ||
           State == STATE.cmLevelCompleted ||
           State == STATE.cmGameOverPrepare ||
           State == STATE.cmGameOver)
        {
            return;
        }


        // cmGameCompleted is turned away here.
        if (State == STATE.cmGameCompleted || State == STATE.cmGameOver || State == STATE.cmDestruction)
            return;

        // While the map forbids stopping, a command that reverses the current direction is
        // refused, and "Stop" is refused further down.
        if (Map.CanPlayerStop() == false)
        {
            if (State == STATE.cmMoveDown)
            {
                if (Cmd == "Up")
                {
                    return;
                }
            }

            if (State == STATE.cmMoveUp)
            {
                if (Cmd == "Down")
                {
                    return;
                }
            }

            if (State == STATE.cmMoveLeft)
            {
                if (Cmd == "Right")
                {
                    return;
                }
            }

            if (State == STATE.cmMoveRight)
            {
                if (Cmd == "Left")
                {
                    return;
                }
            }

        }

        if (Cmd == "Up")
        {
            MoveUp();
        }

        if (Cmd == "Left")
        {
            MoveLeft();
        }

        if (Cmd == "Right")
        {
            MoveRight();
        }

        if (Cmd == "Down")
        {
            MoveDown();
        }

        if (Cmd == "Stop")
        {
            if (Map.CanPlayerStop() == true)
            {
                StopMovement();
            }
        }
    }

    /// <summary>
    /// Starts moving down unless the craft is on row 0. The speed is playerSpeed, scaled each frame
    /// by PlayerSpeed.Value in Update.
    /// </summary>
    public void MoveDown()
    {
        if (y > 0)
        {
            State = STATE.cmMoveDown;
            vel.Set(0, 0, -playerSpeed);
            SetupOnBeginMovement();
        }
    }

    public void MoveRight()
    {
        // Refused in the last column, MaxX-1.
        if (x < (Map.MaxX - 1))
        {
            State = STATE.cmMoveRight;
            vel.Set(playerSpeed, 0, 0);
            SetupOnBeginMovement();
        }
    }

    public void MoveUp()
    {
        // Refused in the top row, MaxY-1.
        if (y < (Map.MaxY - 1))
        {
            State = STATE.cmMoveUp;
            vel.Set(0, 0, playerSpeed);
            SetupOnBeginMovement();
        }
    }

    public void MoveLeft()
    {
        // Refused in column 0.
        if (x > 0)
        {
            State = STATE.cmMoveLeft;
            vel.Set(-playerSpeed, 0, 0);
            SetupOnBeginMovement();
        }
    }

    /// <summary>
    /// Zeroes the velocity and returns to idle, but cmLevelCompleted is kept so the level-end rise
    /// continues.
    /// </summary>
    public void StopMovement()
    {
        isMoved = false;

        vel = Vector3.zero;

        if(State != STATE.cmLevelCompleted)
            State = STATE.cmIdle;
    }

    public void Pause()
    {
        // Silences the rotor and ticking sources without touching the paused flag.
        AudioSrc.Stop();
        TimeAudioSrc.Stop();
    }
}
