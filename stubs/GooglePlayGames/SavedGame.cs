// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each saved game
// is a file <persistentDataPath>/saved-games/<name>.sav holding its bytes; the signed-in user
// is UnityEngine.Social's local user.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            private string m_description;

            public Builder WithUpdatedDescription(string description)
            {
                m_description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = m_description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
    }

    internal class SavedGameClient : ISavedGameClient
    {
        public static string FileOf(string filename)
        {
            return Path.Combine(Application.persistentDataPath, "saved-games", filename + ".sav");
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Unlike the Play Games client, which answers asynchronously and honours source and
            // resolutionStrategy, this stub ignores both arguments and calls back before
            // returning; ReadBinaryData and CommitUpdate also call back before returning.
            if (!Social.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
            }
            else if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
            }
            else
            {
                callback(SavedGameRequestStatus.Success, new SavedGameMetadata { IsOpen = true, Filename = filename });
            }
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (metadata == null || !metadata.IsOpen)
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string file = FileOf(metadata.Filename);
            byte[] data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
            Engine.Write("GooglePlayGames: read saved game '" + metadata.Filename + "' (" + data.Length + " bytes)");
            completedCallback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (metadata == null || !metadata.IsOpen || updatedBinaryData == null)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string file = FileOf(metadata.Filename);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, updatedBinaryData);
            Engine.Write("GooglePlayGames: committed saved game '" + metadata.Filename + "' (" + updatedBinaryData.Length
                + " bytes) " + updateForMetadata.UpdatedDescription);
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata { IsOpen = false, Filename = metadata.Filename });
        }
    }
}
