using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public static int SoundOn = 1;

    void Awake()
    {
        // Kept across scene loads like MusicManager; a later copy is destroyed.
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
        // The setting defaults to on when nothing is saved.
        SoundOn = PlayerPrefs.GetInt("SoundOn", 1);
    }

    public void PlaySound(AudioClip clip, Vector3 position)
    {
        if (SoundOn == 1)
        {
            AudioSource.PlayClipAtPoint(clip, position);
        }
    }
}
