/*
 * Selects public or social leaderboards, numbered from one rather than zero.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection {
        Public = 1,
        Social = 2,
    }
}
