/*
 * Restores the sound toggle from the PlayerPrefs key "SoundOn" (default on); the handler copies
 * the toggle into AudioManager.SoundOn as 1 or 0 and saves the same value back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {

    public Toggle instance;
    void Start()
    {
        int SoundEnable= PlayerPrefs.GetInt("SoundOn", 1);  
        if ( SoundEnable ==1 )
        {
            instance.isOn = true;
        }
        else
        {
            instance.isOn = false;
        }
    }

    public void MyToggleFuckingScript()
    {
        if (instance.isOn)
        {
            AudioManager.SoundOn = 1;
        }
        else
        {
            AudioManager.SoundOn= 0;
        }

        if (instance.isOn)
        {
           PlayerPrefs.SetInt("SoundOn", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SoundOn", 0);

        }
    }
}
