/*
 * Keeps a Google Play Games object alive across scenes and sends sign-in, achievement and
 * leaderboard calls through Unity's Social API. Awake activates the Play Games platform. Start
 * signs in only when an AUTH key was saved by an earlier success; otherwise it just shows the
 * start button. The authenticated flag gates reporting, while the show methods sign in first when
 * needed and open the UI once the attempt ends, even if it failed.
 */
using UnityEngine;


public class SNSGooglePlay : MonoBehaviour {
	
	public GameObject startButton;
	public GameObject playButton;

    public GameObject leadButton;
    public GameObject achieveButton;

    public string[] achievements_android;
    public string[] leaderboards_android;

    public string[] achievements_ios;
    public string[] leaderboards_ios;
	// Use this for initialization

    public bool authenticated;
	void Awake () 
	{
		DontDestroyOnLoad(this);
        GooglePlayGames.PlayGamesPlatform.Activate();
	}
	void Start()
	{
		if (PlayerPrefs.HasKey("AUTH"))
		{
		    Authenticate();
		}
		else
		{
			startButton.SetActive(true);
		}
	}

	public void Authenticate()
	{
          Social.localUser.Authenticate((bool success) => {
               // handle success or failure
               if (success) {
                    PlayerPrefs.SetString("AUTH", "yes");
                    PlayerPrefs.Save();
                    authenticated = true;
               }
          });
		// Runs right after the request is made, without waiting for the callback, so the start
		// button appears whether or not sign-in succeeds.
		startButton.SetActive(true);
	}

	public void DoAchievement(SNSAchievement achievement)
	{
        if (authenticated)
        {
            // The enum value picks the ID from the Android array by position, and 100.0 reports
            // the achievement as fully complete; calls made before sign-in are dropped.
            Social.ReportProgress(achievements_android[(int)achievement], 100.0, (bool success) => {
                    // handle success or failure
            });
        }
	}

	public void PostToLeaderboard(SNSLeaderboard leaderboard, int score)
	{
        if (authenticated)
        {
            Social.ReportScore(score, leaderboards_android[(int)leaderboard], (bool success) => {
                    // handle success or failure
            });
        }
	}

	public void ShowAchievements()
	{
        Debug.Log("Showing achievements");
        if (!authenticated)
        {
            // The flag and AUTH are set in the callback only when the sign-in succeeded.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success) {
                    authenticated = true;
                    PlayerPrefs.SetString("AUTH", "yes");
                    PlayerPrefs.Save();
                }
                // handle success or failure
                Social.ShowAchievementsUI();
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
	}
	public void ShowLeaderboards()
	{
        Debug.Log("Showing leaderboards");
        if (!authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success) {
                    authenticated = true;
                    PlayerPrefs.SetString("AUTH", "yes");
                    PlayerPrefs.Save();
                }
                // handle success or failure
                Social.ShowLeaderboardUI();
            });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
	}

}
