/*
 * Restores the music toggle from the PlayerPrefs key "MusicOn" (default on) and reports its state
 * to MusicManager at start and whenever the handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicToggle : MonoBehaviour {

    public Toggle instance;
    void Start()
    {
        int SoundEnable = PlayerPrefs.GetInt("MusicOn", 1);
        if (SoundEnable == 1)
        {
            instance.isOn = true;
        }
        else
        {
            instance.isOn = false;
        }
        MusicManager.instance.CheckBoxValueChange(instance.isOn);
    }

    public void MyToggleFuckingScript()
    {
        if (instance != null)
        {
            MusicManager.instance.CheckBoxValueChange(instance.isOn);
        }
    }
}
