using UnityEngine;

/*
 * Devicebuttons is a class for a handling global events, mainly the massive "AreYouSure"
 * dialog that shows up every time a user presses the back button anywhere in the game.
 */
public class DeviceButtons : MonoBehaviour
{

    public GameObject areYouSureMsg;
    public bool waiting;

    public void Yes()
    {
        Application.Quit();
    }

    public void No()
    {
        areYouSureMsg.SetActive( false );
        waiting = false;
    }

    // Update is called once per frame
    void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            // A second back press while the dialog is up quits without waiting for Yes.
            if ( waiting )
            {
                Application.Quit();
            }

            // On the title scene back quits at once; anywhere else it shows the dialog first.
            if ( Application.loadedLevelName.Equals( "title" ) )
            {
                Application.Quit();
            }
            else
            {
                areYouSureMsg.SetActive( true );
                waiting = true;
            }
        }
    }
}
