/*
 * Keeps the Easy and Hard toggles mutually exclusive and stores the choice in the PlayerPrefs key
 * "EasyMode" (1 easy, 0 hard, default easy).
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckBox : MonoBehaviour {

	public Toggle Easy;
	public Toggle Hard;
	private bool Initialization;


	// Use this for initialization
	void Start () {

		// Setting isOn raises the toggles' value-changed events, so the flag makes the handlers
		// return early while Start restores the saved mode.
		Initialization= true;	
		int Easy_= PlayerPrefs.GetInt("EasyMode",1);
		if (Easy_ == 1)	{Hard.isOn = false;  Easy.isOn= true;}
		else			{Hard.isOn = true;   Easy.isOn=false;}
		Initialization = false;
			
		
	}


public void EasyChange(Toggle obj)
{
	if (Initialization){return;}

	if ( obj.isOn) 	{PlayerPrefs.SetInt("EasyMode",1); Hard.isOn = false;}
	else if (!obj.isOn) {PlayerPrefs.SetInt("EasyMode",0); Hard.isOn = true;}

	}	
	
public void HardChange(Toggle obj)
{
	if (Initialization){return;}
	if ( obj.isOn) 	{PlayerPrefs.SetInt("EasyMode",0); Easy.isOn=false;}
	else if (!obj.isOn) {PlayerPrefs.SetInt("EasyMode",1); Easy.isOn=true;}


	}		

}
