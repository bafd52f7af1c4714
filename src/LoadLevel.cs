/*
 * Starts the combat scene, first marking the quest description as seen so the overworld hides it
 * on later visits.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

	public LoadLevel() {}

	public void LoadDungeonScene() {
		if (!PlayerPrefs.HasKey("SEEN_QUEST_DESCRIPTION")) {
			// Only the key's presence is checked, by OverworldController, so its value is left
			// empty.
			PlayerPrefs.SetString("SEEN_QUEST_DESCRIPTION", string.Empty);
			PlayerPrefs.Save();
		}

		Application.LoadLevel("combat");
	}
}
