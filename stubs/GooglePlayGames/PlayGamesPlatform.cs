// Stand-in for the Google Play Games plug-in: Activate only marks the platform as the active one
// (Social stands in for the service), and the multiplayer types are plain.
namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool active { get; private set; }

        public static void Activate()
        {
            active = true;
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
