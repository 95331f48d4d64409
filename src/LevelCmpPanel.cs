/*
 * Declares a component whose Start and Update are both empty.
 */
using UnityEngine;

public class LevelCmpPanel : MonoBehaviour {
    void Start()
    {
    }

    void Update()
	{
    }

}
