// Stand-in for the Play Games plug-in's turn-based match type, named by MatchDelegate; no members.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }
}
