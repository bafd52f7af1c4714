using UnityEngine;


public class NonGUIEventHandler : MonoBehaviour {
   	// Use this for initialization
	void Start () {
	
        // Touches that hit no NGUI widget fall through to the GameController object, which is
        // where swipe and tap handling lives.
        UICamera.fallThrough = GameObject.FindGameObjectWithTag("GameController");
	}
}
