using UnityEngine;

public class HelpPanel : MonoBehaviour {
    public GameObject ui;

	public void Toggle()
	{
		ui.SetActive(!ui.activeSelf);
	}
}
