using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;

public class GooglePlayGameServiceSaver : IPlaySaver
{
    public GooglePlayGameServiceSaver()
    {
        InitGooglePlayGameService();
    }

    void InitGooglePlayGameService()
    {
        #if UNITY_ANDROID
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(configuration);
        PlayGamesPlatform.Activate();
        #endif
    }
    public void ShowGameData(System.Action<GameDataResponseBody> callback)
    {
        #if UNITY_ANDROID
        uint maxNumToDisplay = 5;
        bool newButtonEnabled = false;
        bool savedGamesEnabled = true;

        PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Select saved game",
            maxNumToDisplay,
            newButtonEnabled,
            savedGamesEnabled,
            (status, game) => {
                GameDataResponseBody gdrb = GameDataResponseBody.Body(GPGSStatusConverter.ConvertTo(status), null);
                if (callback != null)
                    callback(gdrb);
            });
        #endif
    }
    void OpenSavedGame(string thatName, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        #if UNITY_ANDROID
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(thatName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, callback);
        #endif
    }
    public void LoadGameData(string thatName, System.Action<GameDataResponseBody> callback)
    {
        #if UNITY_ANDROID
        OpenSavedGame(thatName, (status, game) => {
            if (status != SavedGameRequestStatus.Success) {
                // handle error
                GameDataResponseBody gdrb = GameDataResponseBody.Body(GPGSStatusConverter.ConvertTo(status), null);
                if (callback != null)
                    callback(gdrb);
            }
            else {
                // handle reading or writing of saved game.
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.ReadBinaryData(game, HandlerSavedGameDataRead(callback));
            }
        });
        #endif
    }
    Action<SavedGameRequestStatus, byte[]> HandlerSavedGameDataRead(System.Action<GameDataResponseBody> callback) {
        return (status, data) => {
            GameDataResponseBody gdrb = GameDataResponseBody.Body(GPGSStatusConverter.ConvertTo(status), data);
            if (callback != null)
                callback(gdrb);
        };
    }

    public void SaveGameData(string thatName, byte[] savedData, long playedTime, System.Action<GameDataResponseBody> callback)
    {
        #if UNITY_ANDROID
        OpenSavedGame(thatName, (status, game) => {
            if (status != SavedGameRequestStatus.Success) {
                // handle error
                GameDataResponseBody gdrb = GameDataResponseBody.Body(GPGSStatusConverter.ConvertTo(status), null);
                if (callback != null)
                    callback(gdrb);
            }
            else {
                // handle reading or writing of saved game.
                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                TimeSpan ts = TimeSpan.FromSeconds(Convert.ToDouble(playedTime));
                builder = builder.WithUpdatedPlayedTime(ts).WithUpdatedDescription(thatName + " : " + DateTime.Now);
                SavedGameMetadataUpdate updateForSavedGameAfterUpdate = builder.Build();

                // write
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.CommitUpdate(game, updateForSavedGameAfterUpdate, savedData, HandlerSavedGameWritten(callback));
            }
        });
        #endif
    }
    Action<SavedGameRequestStatus, ISavedGameMetadata> HandlerSavedGameWritten(System.Action<GameDataResponseBody> callback) {
        return (status, data) => {
            GameDataResponseBody gdrb = GameDataResponseBody.Body(GPGSStatusConverter.ConvertTo(status), null);
            if (callback != null)
                callback(gdrb);
        };
    }
}
