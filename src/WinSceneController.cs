/*
 * Loads the overworld scene by name when LoadOverworld is called.
 */
using UnityEngine;

public class WinSceneController : MonoBehaviour {

	public WinSceneController()
	{

	}

	public void LoadOverworld()
	{
		Application.LoadLevel("overworld");
	}

}
