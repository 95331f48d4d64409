/*
 * Builds the level-select grid, with one button per level up to MaxLevels, and unlocks the buttons
 * up to the progress saved under the PlayerPrefs key "LevelReached". The static CurrentLevel and
 * LevelReached are shared with code in other scenes. Start loads LevelReached, and Next,
 * SaveLevels and UnlockLevel compare against that loaded value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class LevelManager : MonoBehaviour
{
    public LevelButton LevButton;
    public Transform Parent;
    public static int CurrentLevel;
    public SceneFader sceneFader;
    public static int MaxLevels=50;
    public static int LevelReached;

    public void PlayReward()
    {
        AdMob.instance.ShowRewardBasedVideo();
    }

    public static bool IsGameCompleted()
    {
        if (CurrentLevel == MaxLevels)
            return true;
        return false;
    }

    public void QuitApp()
    {
        Application.Quit();
    }

    public void ShowScores()
    {
        Social.ShowLeaderboardUI();
    }

    
    void Awake ()
    {
        
    }

	// Use this for initialization
	void Start ()
    {
        // The default of 1 means a first launch unlocks only level 1.
        LevelReached = PlayerPrefs.GetInt("LevelReached", 1);
        // Without a prefab no grid is built, but LevelReached is still loaded.
        if (LevButton == null)
            return;
        for (int i = 1; i <= MaxLevels; i++)
        {
            LevelButton button = Instantiate(LevButton);
            button.LevelText.text = i.ToString();
            button.LevelNum = i;
            // The lambda captures this iteration's button, so each listener loads its own number;
            // the third button loads level 3.
            button.GetComponent<Button>().onClick.AddListener(() => LoadLevel(button.LevelNum));
            button.transform.SetParent(Parent);
            // With LevelReached at 4, buttons 1 to 4 are unlocked and 5 to 50 are locked.
            if (i <= LevelReached)
                button.SetLocked(false);
            else
                button.SetLocked(true);
        }
        
	}

    public static void Next()
    {
        // CurrentLevel stops at MaxLevels, so calling this on level 50 leaves it at 50.
        if (CurrentLevel < MaxLevels)
            CurrentLevel++;
        if (CurrentLevel>LevelReached)
            PlayerPrefs.SetInt("LevelReached", CurrentLevel);
    }

    public static void SaveLevels()
    {
        // Saves only when the next level exists and is past the saved progress, so finishing level
        // 50 or replaying an earlier level writes nothing here.
        if (CurrentLevel + 1 <= MaxLevels && CurrentLevel + 1 > LevelReached)
            PlayerPrefs.SetInt("LevelReached", CurrentLevel + 1);
    }

    public void LoadLevel(int value)
    {
        CurrentLevel = value;
        BaseMap.StopLogic = false;

        sceneFader.FadeAndChangeScene("MainGame");

        
    }
	// Update is called once per frame
	void Update ()
    {
		
	}

    public static void UnlockLevel(int Num)
    {
        // Only buttons tagged "LevBtnTag" in the loaded scenes are searched. If none has this
        // number, nothing is unlocked or saved.
        GameObject[] Buttons = GameObject.FindGameObjectsWithTag("LevBtnTag");
        foreach (GameObject obj in Buttons)
        {
            LevelButton l = obj.GetComponent<LevelButton>();
            if (l.LevelNum == Num)
            {
                l.SetLocked(false);
                // Progress only rises, so unlocking an earlier level never lowers the saved value.
                if (Num > LevelReached)
                {
                    LevelReached = Num;
                    PlayerPrefs.SetInt("LevelReached", LevelReached);
                }
                break;
            }
        }
    }
   
}
