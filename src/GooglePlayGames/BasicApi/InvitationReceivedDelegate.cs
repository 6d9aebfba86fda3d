/*
 * Declares the callback signature for a received invitation with an auto-accept flag.
 */
using GooglePlayGames.BasicApi.Multiplayer;


namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation,
                                            bool shouldAutoAccept);
}
