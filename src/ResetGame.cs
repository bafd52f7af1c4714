/*
 * Wipes all PlayerPrefs, destroys the persistent inventory, audio and Google Play objects, and
 * loads the title scene.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour {

	bool auth;

	public void ResetAndRestart()
	{
		Destroy(GameObject.FindGameObjectWithTag("Inventory"));
		Destroy(GameObject.FindGameObjectWithTag("AudioController"));
        if (PlayerPrefs.HasKey("AUTH"))
        {
            auth = true;
        }

		PlayerPrefs.DeleteAll();

        if (auth)
        {
            // The key is written back empty so it still exists, which is what SNSGooglePlay checks
            // before signing in.
            PlayerPrefs.SetString("AUTH", string.Empty);
            PlayerPrefs.Save();
        }

		Application.LoadLevel("title");

		GameObject sns = GameObject.FindGameObjectWithTag("SNSGooglePlay");

		if (sns != null)
		{
			Destroy(sns);
		}
	}
}
