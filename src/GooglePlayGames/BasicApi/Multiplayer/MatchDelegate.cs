namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Match delegate.
    /// </summary>
    /// <param name="match"> The match. </param>
    /// <param name="shouldAutoLaunch"> If the match should be auto accepted. </param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
