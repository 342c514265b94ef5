// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): saved games are files under GAME_DATA_DIR/savedgames, answered on a later frame.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        InternalError
    }

    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public class SavedGameMetadataUpdate
    {
        internal string description;

        public class Builder
        {
            private string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
                update.description = description;
                return update;
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    /// <summary>
    /// A saved game NAME is the file NAME.data (its bytes) beside NAME.description (its description).
    /// </summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "savedgames"); }
        }

        private static string DataPath(string filename)
        {
            return Path.Combine(Folder, filename + ".data");
        }

        private static string DescriptionPath(string filename)
        {
            return Path.Combine(Folder, filename + ".description");
        }

        private static Metadata Load(string filename)
        {
            string descriptionPath = DescriptionPath(filename);
            return new Metadata(filename, File.Exists(descriptionPath) ? File.ReadAllText(descriptionPath) : string.Empty);
        }

        /// <summary>
        /// Opening never meets a conflict here, so source and resolutionStrategy are ignored, where
        /// the service resolves conflicts by the strategy. The callback always gets Success on a
        /// later frame, with the description read from disk, or an empty one when none was written.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Engine.Log("play games: open saved game " + filename);
            GooglePlayGames.PlayGamesPlatform.Later(() => callback(SavedGameRequestStatus.Success, Load(filename)));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Engine.Log("play games: commit saved game " + metadata.Filename);
            GooglePlayGames.PlayGamesPlatform.Later(() =>
            {
                try
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllBytes(DataPath(metadata.Filename), updatedBinaryData);
                    File.WriteAllText(DescriptionPath(metadata.Filename), updateForMetadata.description ?? metadata.Description);
                }
                catch (IOException e)
                {
                    Debug.LogWarning("play games: " + e.Message);
                    callback(SavedGameRequestStatus.InternalError, metadata);
                    return;
                }
                callback(SavedGameRequestStatus.Success, Load(metadata.Filename));
            });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            Engine.Log("play games: read saved game " + metadata.Filename);
            GooglePlayGames.PlayGamesPlatform.Later(() =>
            {
                // A saved game opened but never written holds no bytes.
                string path = DataPath(metadata.Filename);
                completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            });
        }

        /// <summary>No one can pick here: the newest saved game is picked, and with none the selection is closed.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            // Unlike the service, no picker is shown, and maxDisplayedSavedGames and the create
            // and delete flags are ignored. Of files with the same last write time, the one whose
            // name sorts last ordinally is picked.
            Engine.Log("play games: select saved game UI \"" + uiTitle + "\"");
            GooglePlayGames.PlayGamesPlatform.Later(() =>
            {
                FileInfo newest = null;
                if (Directory.Exists(Folder))
                {
                    foreach (FileInfo file in new DirectoryInfo(Folder).GetFiles("*.data"))
                    {
                        if (newest == null || file.LastWriteTimeUtc > newest.LastWriteTimeUtc
                            || (file.LastWriteTimeUtc == newest.LastWriteTimeUtc && string.CompareOrdinal(file.Name, newest.Name) > 0))
                        {
                            newest = file;
                        }
                    }
                }

                if (newest == null)
                {
                    callback(SelectUIStatus.UserClosedUI, null);
                }
                else
                {
                    callback(SelectUIStatus.SavedGameSelected, Load(Path.GetFileNameWithoutExtension(newest.Name)));
                }
            });
        }

        private class Metadata : ISavedGameMetadata
        {
            public Metadata(string filename, string description)
            {
                Filename = filename;
                Description = description;
            }

            public string Filename { get; private set; }
            public string Description { get; private set; }
        }
    }
}
