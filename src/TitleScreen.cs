/*
 * Loads the combat scene until a COMBAT_TUTORIAL preference key exists, and the overworld scene
 * after that.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
    public void TitleScreenStart() {
        if (!PlayerPrefs.HasKey("COMBAT_TUTORIAL")) {
            Application.LoadLevel("combat");
        } else {
            Application.LoadLevel("overworld");
        }
    }
}
