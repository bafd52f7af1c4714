/*
 * Holds button handlers that each open one fixed external page through Application.OpenURL. There
 * are five pairs, each pair made of a social profile handler and a website handler. They take no
 * arguments and keep no state, so the order of calls does not matter.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
    public void ClickZenlebexTwitter()
    {
        Application.OpenURL("http://twitter.com/example_developer");
    }

    public void ClickZenlebexWebsite()
    {
        Application.OpenURL("http://developer.example/");
    }

    public void ClickAltalixTwitter()
    {
        Application.OpenURL("http://twitter.com/example_programmer");
    }

    public void ClickAltalixWebsite()
    {
        Application.OpenURL("http://programmer.example/");
    }

    public void ClickIanTwitter()
    {
        Application.OpenURL("http://twitter.com/example_designer");
    }

    public void ClickIanWebsite()
    {
        Application.OpenURL("http://designer.example/");
    }

    public void ClickShoeTwitter()
    {
        Application.OpenURL("http://twitter.com/example_artist");
    }

    public void ClickShoeWebsite()
    {
        Application.OpenURL("http://artist.example/");
    }

    public void ClickEltatorTwitter()
    {
        Application.OpenURL("http://twitter.com/example_composer");
    }

    public void ClickEltatorWebsite()
    {
        Application.OpenURL("http://www.google.com/");
    }
}
