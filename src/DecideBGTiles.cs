/*
 * Switches the scene background between four tile groups so that exactly one is active: each Show
 * method turns its own group on and the other three off.
 */
using UnityEngine;

public class DecideBGTiles : MonoBehaviour
{
    public GameObject caveTiles;
    public GameObject cryptTiles;
    public GameObject bossTiles;
    public GameObject tutorialTiles;

    /// <summary>
    /// Each method sets all four groups, so the result doesn't depend on which group was showing
    /// before, and calling one twice changes nothing.
    /// </summary>
    public void ShowTutorialTiles()
    {
        tutorialTiles.SetActive( true );
        caveTiles.SetActive( false );
        cryptTiles.SetActive( false );
        bossTiles.SetActive( false );
    }

    public void ShowCaveTiles()
    {
        tutorialTiles.SetActive( false );
        caveTiles.SetActive( true );
        cryptTiles.SetActive( false );
        bossTiles.SetActive( false );
    }

    public void ShowCryptTiles()
    {
        tutorialTiles.SetActive( false );
        caveTiles.SetActive( false );
        cryptTiles.SetActive( true );
        bossTiles.SetActive( false );
    }

    public void ShowBossTiles()
    {
        tutorialTiles.SetActive( false );
        caveTiles.SetActive( false );
        cryptTiles.SetActive( false );
        bossTiles.SetActive( true );
    }
}
