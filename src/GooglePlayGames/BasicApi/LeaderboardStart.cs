/*
 * Selects whether leaderboard results start from the top scores or center on the player.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart {
        TopScores = 1,
        PlayerCentered = 2,
    }
}
