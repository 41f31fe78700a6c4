using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Persistent singleton for the social services: signs the player in through Google Play Games,
/// opens the leaderboards and keeps the progress in a cloud save. At start the cloud save is read
/// and merged into the local save; until then nothing is written to the cloud, so a new device
/// never overwrites the progress kept there.
/// </summary>
public class SocialManager : MonoBehaviour
{
    private const string CloudSaveName = "CloudSave";

    private static SocialManager m_instance;

    private bool m_cloudLoaded;

    /// <summary>
    /// The scene's SocialManager, or a new persistent one when none exists yet.
    /// </summary>
    public static SocialManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("SocialManager").AddComponent<SocialManager>();
            }
            return m_instance;
        }
    }

    private void Awake()
    {
        if (m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(OnAuthenticated);
    }

    private void OnAuthenticated(bool success)
    {
        Debug.Log("Social authentication: " + success);
        if (!success)
        {
            return;
        }

        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(CloudSaveName, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnCloudOpenedForRead);
    }

    private void OnCloudOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.Log("Cloud open failed: " + status);
            return;
        }

        PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnCloudDataRead);
    }

    /// <summary>
    /// Merges the cloud data, then writes the merged save back to the cloud.
    /// </summary>
    private void OnCloudDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.Log("Cloud read failed: " + status);
            return;
        }

        m_cloudLoaded = true;
        if (data != null && data.Length > 0)
        {
            MergeCloudData(Encoding.UTF8.GetString(data));
        }
        SaveDataToCloud();
    }

    /// <summary>
    /// Reads the fields in SaveManager.GetConcatensData's order: levels, souls, skins, achievements,
    /// flowers, FX, auras. Achievements go last since their merge throws on an unknown id.
    /// </summary>
    private void MergeCloudData(string datas)
    {
        Debug.Log("Cloud data: " + datas);
        string[] parts = datas.Split('|');
        if (parts.Length < 7)
        {
            return;
        }

        int souls;
        int flowers;
        SaveManager.MergeCloudLevelData(parts[0]);
        if (int.TryParse(parts[1], out souls))
        {
            SaveManager.MergeScore(souls);
        }
        SaveManager.MergeSkin(parts[2]);
        if (int.TryParse(parts[4], out flowers))
        {
            SaveManager.Mergeflowers(flowers);
        }
        SaveManagerFX.MergeFX(parts[5]);
        SaveManagerFX.MergeAura(parts[6]);
        SaveManager.MergeAchievement(parts[3]);
    }

    /// <summary>
    /// Writes the whole local save to the cloud, once the cloud save has been read and merged.
    /// </summary>
    public void SaveDataToCloud()
    {
        if (!m_cloudLoaded || !Social.localUser.authenticated)
        {
            return;
        }

        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(CloudSaveName, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnCloudOpenedForWrite);
    }

    private void OnCloudOpenedForWrite(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.Log("Cloud open failed: " + status);
            return;
        }

        byte[] data = Encoding.UTF8.GetBytes(SaveManager.GetConcatensData());
        SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedDescription("Saved at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
            .Build();
        PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, update, data, OnCloudWritten);
    }

    private void OnCloudWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("Cloud save: " + status);
    }

    /// <summary>
    /// Opens the given leaderboard, signing the player in first when needed.
    /// </summary>
    public void ShowLeaderboard(string leaderboardId)
    {
        WhenSignedIn(() => PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId));
    }

    /// <summary>
    /// A negative level opens the list of all leaderboards; otherwise the level's own leaderboard
    /// (GPGSIds.leaderboard_level_NN).
    /// </summary>
    public void ShowLeaderboard(int level)
    {
        if (level < 0)
        {
            WhenSignedIn(Social.ShowLeaderboardUI);
            return;
        }

        System.Reflection.FieldInfo info = typeof(GPGSIds).GetField("leaderboard_level_" + string.Format("{0:D2}", level));
        if (info != null)
        {
            ShowLeaderboard((string)info.GetValue(null));
        }
    }

    private void WhenSignedIn(Action action)
    {
        if (Social.localUser.authenticated)
        {
            action();
            return;
        }

        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                action();
            }
        });
    }
}
