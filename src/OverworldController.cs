/*
 * Sets up the overworld scene. It ensures an inventory object exists, starts the music, and shows
 * the quest description and tutorial dialogue only until they have been seen. It also posts the
 * player's honor level to a leaderboard and displays it. Seen-state and difficulty live in
 * PlayerPrefs; the quest key is written by LoadLevel, while the tutorial and difficulty keys are
 * written here.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class OverworldController : MonoBehaviour
{
    public GameObject inventory;
    public GameObject questDescription;
    public UILabel honorLevelLabel;

    private int difficulty = 0;

    void Awake()
    {
        // Running in Awake lets the inventory exist before Start methods look it up by tag; an
        // existing one is reused rather than duplicated.
        var invent = GameObject.FindGameObjectWithTag("Inventory");
        if (invent == null)
        {
            Instantiate(inventory);
        }
    }

    // Use this for initialization
    void Start()
    {
        AudioController.PlayMusic("sns-overworld-loop");

        HideOrActivateQuestDescription();

        // A first visit shows the dialogue and sets the key, so later visits hide it.
        if (PlayerPrefs.HasKey("OVERWORLD_TUTORIAL"))
        {
            var overworldTutorial = GameObject.FindGameObjectWithTag("Dialogue1");
            overworldTutorial.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetString("OVERWORLD_TUTORIAL", string.Empty);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY"))
        {
            // Both branches post the value to the leaderboard, and a missing object tagged
            // SNSGooglePlay throws here.
            difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");

            var go = GameObject.FindGameObjectWithTag("SNSGooglePlay");
            var gpg = go.GetComponent<SNSGooglePlay>();
            gpg.PostToLeaderboard(SNSLeaderboard.HonorLevel, difficulty);
        }
        else
        {
            // With no saved difficulty, the level starts at 1 and is saved.
            difficulty = 1;
            PlayerPrefs.SetInt("COMBAT_DIFFICULTY", 1);
            PlayerPrefs.Save();

            var go = GameObject.FindGameObjectWithTag("SNSGooglePlay");
            var gpg = go.GetComponent<SNSGooglePlay>();
            gpg.PostToLeaderboard(SNSLeaderboard.HonorLevel, difficulty);
        }

        honorLevelLabel.text = "Honor Level: " + difficulty;
    }

    private void HideOrActivateQuestDescription()
    {
        if (questDescription == null)
        {
            Debug.Log("No questDescription found");
            return;
        }

        if (PlayerPrefs.HasKey("SEEN_QUEST_DESCRIPTION"))
            questDescription.SetActive(false);
        else
            TweenQuestDescription();
    }

    private void TweenQuestDescription()
    {
        // Chains a one-second ease-in-out tween by 0.04 * Vector3.down and a second by 0.04 *
        // Vector3.up; the completion handler starts the pair again, so the motion loops with no
        // end condition.
        GoKitLite.instance.positionTo(questDescription.transform, 1f,
                0.04f * Vector3.down, 0f, GoKitLiteEasing.Quadratic.EaseInOut, true).
                next(GoKitLite.TweenType.Position, 1f,
                    0.04f * Vector3.up, 0f, GoKitLiteEasing.Quadratic.EaseInOut, true).
                    setCompletionHandler(trans => TweenQuestDescription());
    }
}
