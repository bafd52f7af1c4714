using UnityEngine;

/*
 * The GUIController class takes care for interfacing with Unity's GUI posing/resetting system.
 * This was needed to attach a test restart button to the top of the screen. In retrospect, it
 * probably could be put directly into the GameController class.
 */
public class GUIController : MonoBehaviour
{

    GameController gameController;
    CombatController combatController;

    // Use this for initialization
    private void Awake()
    {
        gameController = GetComponent<GameController>();
        combatController = GetComponent<CombatController>();
        if ( gameController == null || combatController == null )
        {
            // Disabling the component stops Unity callbacks but does not stop RestartGame being
            // called; that would then throw on the missing controller.
            enabled = false;
        }
    }

    // Function for the restart button
    public void RestartGame()
    {
        // The board is reset before the combat controller.
        gameController.ResetBoard();
        combatController.Reset();
    }
}
