namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Invitation received delegate, this is called when the client receives an invitation.
    /// </summary>
    /// <param name="invitation">The invitation received.</param>
    /// <param name="shouldAutoAccept">If set to <c>true</c> the client should auto accept.</param>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation,
        bool shouldAutoAccept);
}
