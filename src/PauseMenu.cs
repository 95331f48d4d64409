/*
 * Toggle pauses the game by setting Time.timeScale to 0 while the menu is shown and back to 1 when
 * it is hidden.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
    public GameObject ui;
	public void LevelSelect()
	{
		Hide();
	}
	
	public void Show()
	{
		
	}
	
	public void Hide()
	{
		
	}

	public void Toggle()
	{
		ui.SetActive(!ui.activeSelf);
		if (ui.activeSelf)
		{
            Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = 1.0f;
		}
	}

}
