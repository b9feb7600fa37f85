// Stand-in for the Play Games plug-in's invitation type, named by InvitationReceivedDelegate; no members.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
