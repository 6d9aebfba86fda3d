/*
 * Declares a contract for sign-in, achievement progress and cloud saves. Each operation reports
 * back through a callback: a bool for sign-in and progress, and a GameDataResponseBody for the
 * data operations.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;


internal interface IPlaySaver
{
	bool authenticated { get; }
	void SignIn(Action<bool> callback);
	void SignOut();
	void ReportProgress(string achievementID, double progress, Action<bool> callback);
	void ShowGameData(Action<GameDataResponseBody> callback);
    void TrySynchronizeWithCloud(Action<GameDataResponseBody> callback);
    void TryForceSaveLocalToCloud(Action<GameDataResponseBody> callback);
    void TryForceLoadCloudToLocal(Action<GameDataResponseBody> callback);
}
