using UnityEngine;

public class Star : MonoBehaviour {
    public GameObject ui;
    public bool IsFuckingEnabled;

    /// <summary>
    /// Shows the star; Index is its place in the row, from 1.
    /// </summary>
    public void Activate(int Index)
    {
        ui.SetActive(true);
    }

    public void Disable()
    {
        ui.SetActive(false);
    }
}
