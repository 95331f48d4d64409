/*
 * Switches a level button between a locked look, showing only the lock image, and an unlocked look
 * with the thumbnail and level text.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelButton : MonoBehaviour
{

    public Text LevelText;
    public int LevelNum;
	public int Unlocked;

	public Image ThumbImg;
	public Image LockImg;
	public int dddd;

public void SetLocked(bool state)
{
if (state)
{
ThumbImg.enabled = false;
LockImg.enabled = true;
LevelText.gameObject.SetActive(false);
}
else
{
LevelText.gameObject.SetActive(true);
ThumbImg.enabled = true;
LockImg.enabled = false;
}
}
}
