/*
 * Shows this object only when isAndroid is set; outside the title scene, an object tagged
 * playButton is swapped for the achievement and leaderboard buttons once AUTH is saved.
 */
using UnityEngine;

public class SetActiveByPlatform : MonoBehaviour {

	public bool isAndroid;
    public GameObject cheevoButton;
    public GameObject leaderButton;
	// Use this for initialization
	void Awake () {
	


		if (isAndroid)
		{
			gameObject.SetActive(true);

            if (PlayerPrefs.HasKey("AUTH") && Application.loadedLevelName != "title" && CompareTag("playButton"))
            {
                cheevoButton.SetActive(true);
                leaderButton.SetActive(true);
                gameObject.SetActive(false);
            }
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

}
