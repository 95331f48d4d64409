/*
 * Keeps a single music player alive across scene loads and lets a UI toggle turn music on or off.
 * The choice is stored under "MusicOn" in PlayerPrefs and read back in Start.
 */
using UnityEngine;

public class MusicManager: MonoBehaviour
{
    public AudioClip CurrentMusic;
    public AudioSource Source;
    public static MusicManager instance;
    int MusicOn;

    void Awake ()
    {
       // The first instance is kept. Any later copy, such as one in a reloaded scene, destroys
       // itself.
       if (instance == null)
       {
            instance = this;
       }
       else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

    }
    void Start()
    {
        MusicOn = PlayerPrefs.GetInt("MusicOn", 1);
    }
    
	public  void Play ()
    {
        // Only Play checks the flag; Pause and UnPause act regardless.
        if (MusicOn == 0)
            return;
        
        Source.clip = CurrentMusic;
        Source.Play();
	}

    public  void Pause()
    {
        Source.Pause();
    }

    public  void UnPause()
    {
        Source.UnPause();
    }

    /// <summary>
    /// Turning music on calls Play, which reassigns the clip and starts it from the beginning.
    /// </summary>
    public void CheckBoxValueChange(bool value)
    {
        if (value)
        {
            MusicOn = 1;
            PlayerPrefs.SetInt("MusicOn", 1);
            Play();
        }
        else
        {
            MusicOn = 0;
            PlayerPrefs.SetInt("MusicOn", 0);
            Pause();
        }
    }
    
}
