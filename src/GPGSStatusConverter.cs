/// <summary>
/// Google Play Games' saved-game and selection-screen statuses as the game's own.
/// </summary>
public static class GPGSStatusConverter
{
    /// <summary>
    /// Maps the status of a saved-game request to the game's own status. Success becomes
    /// SuccessLoadSave, so the result alone does not tell a load from a save. Each listed error
    /// keeps a member of the same name.
    /// </summary>
    public static GameDataResponseStatus ConvertTo(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus sgrs) {
        switch (sgrs) {
        case GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success:
            return GameDataResponseStatus.SuccessLoadSave;
        case GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.TimeoutError:
            return GameDataResponseStatus.TimeoutError;
        case GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.InternalError:
            return GameDataResponseStatus.InternalError;
        case GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.AuthenticationError:
            return GameDataResponseStatus.AuthenticationError;
        case GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.BadInputError:
            return GameDataResponseStatus.BadInputError;
        // Any status not listed above comes back as Unknown, so callers never see an unmapped
        // value.
        default:
            return GameDataResponseStatus.Unknown;
        }
    }
    /// <summary>
    /// Maps the outcome of the saved-game selection screen. Its error cases land on the same
    /// GameDataResponseStatus members as the overload above, so one error handler can serve results
    /// from both.
    /// </summary>
    public static GameDataResponseStatus ConvertTo(GooglePlayGames.BasicApi.SavedGame.SelectUIStatus suis) {
        switch (suis) {
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.SavedGameSelected:
            return GameDataResponseStatus.SavedGameSelected;
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.UserClosedUI:
            return GameDataResponseStatus.UserClosedUI;
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.InternalError:
            return GameDataResponseStatus.InternalError;
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.TimeoutError:
            return GameDataResponseStatus.TimeoutError;
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.AuthenticationError:
            return GameDataResponseStatus.AuthenticationError;
        case GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.BadInputError:
            return GameDataResponseStatus.BadInputError;
        // As above, anything unlisted falls back to Unknown.
        default:
            return GameDataResponseStatus.Unknown;
        }
    }
}
