/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	public DontDestroy()
	{
	}
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

}
