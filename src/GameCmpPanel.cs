using UnityEngine;

public class GameCmpPanel : MonoBehaviour {
    // Use this for initialization

    public GameObject ui;
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Toggle()
    {
        // Hiding the panel resumes time; showing it leaves the time scale unchanged.
        ui.SetActive(!ui.activeSelf);
        if (ui.activeSelf)
        {
            
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }
}
