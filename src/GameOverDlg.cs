/*
 * Shows or hides the game-over dialog and picks between the video-ad offer and the replay button
 * according to AdMob.instance.IsVideoReady.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameOverDlg : MonoBehaviour {
    // Use this for initialization


    public GameObject ui;

    public GameObject adsText;
    public GameObject adsButton;

    public Button replayButton;




    void Awake()
    {
    }

    void Start()
    {
        setup_buttons();
    }




    void setup_buttons()
    {

        // While a video is ready the ad text and button show and replay is disabled; otherwise the
        // ad controls are hidden and replay is enabled.
        if (AdMob.instance.IsVideoReady)
        {

            adsText.SetActive(true);
            adsButton.SetActive(true);
            replayButton.interactable = false;

        }
        else
        {

            adsText.SetActive(false);
            adsButton.SetActive(false);

            replayButton.interactable = true;

        }


    }
    public void TurnOffVideoAdsStuff()
    {

        adsText.SetActive(false);
        adsButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Toggle()
    {
        ui.SetActive(!ui.activeSelf);
        // On opening, AdMob is queried again before the buttons are refreshed; on closing, time
        // scale goes back to 1.
        if (ui.activeSelf)
        {
            AdMob.instance.IsVideoLoaded();
            setup_buttons();


        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }
}
