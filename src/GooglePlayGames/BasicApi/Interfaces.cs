namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// A callback to decrypt or encrypt data.
    /// </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);

    /// <summary>
    /// A callback for an invitation.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    namespace Multiplayer
    {
        /// <summary>
        /// A callback for a match.
        /// </summary>
        public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
    }
}
