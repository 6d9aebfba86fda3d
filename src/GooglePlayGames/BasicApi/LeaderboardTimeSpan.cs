/*
 * Selects a daily, weekly or all-time leaderboard span, numbered one to three.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}
