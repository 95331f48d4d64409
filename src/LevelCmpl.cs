/*
 * Drives the level-complete panel: Toggle shows or hides it, and on showing resets every star and
 * activates the first NumActive of them with a 1-based number. The score text follows Player.Score
 * each frame; NumActive above the star count is capped by the loop, and zero or less activates
 * none.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCmpl : MonoBehaviour {
    public GameObject ui;
    public GameObject rateButton;
    
    public Star[] Stars;
    public Text ScoreText;

    void Awake()
    {
       // The rate button stays visible only while "Rated" is still 0, and the key is set to 1
       // right after, so it shows on the first Awake only.
       int Rate= PlayerPrefs.GetInt("Rated", 0);
       if (Rate > 0)
       {
           rateButton.SetActive(false);
       }
       PlayerPrefs.SetInt("Rated", 1);
    }
    



	public void SetStarsAsDisabled()
	{


		for ( int i=0;i< Stars.Length;i++)
		{
		Stars[i].IsFuckingEnabled=false;
		}
	}


	
	// Update is called once per frame
	void Update () {

        ScoreText.text = Player.Score.ToString();
    }
    public void Toggle(int NumActive)
    {

		
        ui.SetActive(!ui.activeSelf);
        ScoreText.text = Player.Score.ToString();
        
        if (ui.active)
        {
            for (int i=0;i< Stars.Length;i++)
            {
                Stars[i].Disable();
                if ( i < NumActive)	
                {
                    Stars[i].Activate(i+1);
                    Stars[i].IsFuckingEnabled=true;
                }
            }
        }
        if (!ui.active)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].Disable();
              }

        }
        

    }
}
