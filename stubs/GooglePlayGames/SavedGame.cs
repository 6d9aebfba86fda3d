// Stand-in for the Google Play Games plug-in's saved-game client: each saved game is a file in
// PlayGamesPlatform.cloudFolder named after it, with its metadata (played time, description) beside it in
// "<name>.meta", so players that share the folder share their saved games. Opening needs a signed-in player
// and a plain file name; a saved game that was never written reads empty. Each call answers at once. There is
// no one to pick in the selection screen, so it lists the saved games and answers that it was closed.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }

    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, InternalError, TimeoutError, AuthenticationError, BadInputError }

    public enum ConflictResolutionStrategy { UseUnmerged }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public TimeSpan? UpdatedPlayedTime { get; private set; }
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { update.UpdatedPlayedTime = playedTime; return this; }
            public Builder WithUpdatedDescription(string description) { update.UpdatedDescription = description; return this; }
            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public class SavedGameClient
    {
        class Snapshot : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public bool open;
        }

        readonly PlayGamesPlatform platform;

        public SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        static string PathOf(string name) { return Path.Combine(PlayGamesPlatform.cloudFolder, name); }

        /// <summary>
        /// Both the source and the strategy are ignored, since each name has only one file to read
        /// and so there is nothing to resolve.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated()) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            // Any name without a folder part is taken. The plug-in accepts only 1 to 100 letters,
            // digits and the characters '-', '.', '_' and '~', and no leading dot.
            if (string.IsNullOrEmpty(filename) || filename != Path.GetFileName(filename)) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            var snapshot = new Snapshot { Filename = filename, Description = string.Empty, open = true };
            if (File.Exists(PathOf(filename) + ".meta"))
            {
                var meta = File.ReadAllLines(PathOf(filename) + ".meta");
                snapshot.TotalTimePlayed = TimeSpan.FromSeconds(double.Parse(meta[0], System.Globalization.CultureInfo.InvariantCulture));
                snapshot.Description = meta.Length > 1 ? meta[1] : string.Empty;
            }
            callback(SavedGameRequestStatus.Success, snapshot);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            var snapshot = Usable(metadata);
            if (snapshot == null) { callback(platform.IsAuthenticated() ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.AuthenticationError, null); return; }
            string path = PathOf(snapshot.Filename);
            callback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var snapshot = Usable(metadata);
            if (snapshot == null || data == null) { callback(platform.IsAuthenticated() ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.AuthenticationError, null); return; }
            snapshot.TotalTimePlayed = update.UpdatedPlayedTime ?? snapshot.TotalTimePlayed;
            snapshot.Description = update.UpdatedDescription ?? snapshot.Description;
            snapshot.open = false;
            string path = PathOf(snapshot.Filename);
            Directory.CreateDirectory(PlayGamesPlatform.cloudFolder);
            File.WriteAllBytes(path, data);
            File.WriteAllLines(path + ".meta", new[] { snapshot.TotalTimePlayed.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture), snapshot.Description });
            Debug.Log("Google Play Games: saved game " + snapshot.Filename + " written, " + data.Length + " bytes (" + snapshot.Description + ")");
            callback(SavedGameRequestStatus.Success, snapshot);
        }

        /// <summary>
        /// The title, the create and delete flags and every other setting only shape what is
        /// printed. maxDisplayed caps the names listed, and no saved game is ever selected.
        /// </summary>
        public void ShowSelectSavedGameUI(string title, uint maxDisplayed, bool showCreate, bool showDelete,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated()) { callback(SelectUIStatus.AuthenticationError, null); return; }
            var names = Directory.Exists(PlayGamesPlatform.cloudFolder)
                ? Directory.GetFiles(PlayGamesPlatform.cloudFolder).Select(Path.GetFileName).Where(n => !n.EndsWith(".meta")).Take((int)maxDisplayed)
                : Enumerable.Empty<string>();
            Debug.Log("Google Play Games: " + title + ": " + string.Join(", ", names) + "; closed");
            callback(SelectUIStatus.UserClosedUI, null);
        }

        // An open snapshot of a signed-in player, else null.
        Snapshot Usable(ISavedGameMetadata metadata)
        {
            var snapshot = metadata as Snapshot;
            return platform.IsAuthenticated() && snapshot != null && snapshot.open ? snapshot : null;
        }
    }
}
