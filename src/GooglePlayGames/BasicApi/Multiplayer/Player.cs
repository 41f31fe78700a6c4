/*
 * A player profile built from display name, id and avatar URL, which can only be constructed
 * inside this assembly.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player : PlayGamesUserProfile
    {
        internal Player(string displayName, string playerId, string avatarUrl) :
            base(displayName, playerId, avatarUrl)
        {
        }
    }
}
