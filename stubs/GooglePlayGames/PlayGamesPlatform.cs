// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform, PlayGamesUserProfile): the
// platform signs in through UnityEngine.Social's local user, shows a leaderboard through its kept
// scores and gives the saved-games client (see SavedGame.cs).
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;
        private readonly PlayGamesClientConfiguration m_configuration;
        private readonly ISavedGameClient m_savedGame = new SavedGameClient();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            m_configuration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            get { return s_instance ?? (s_instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration)); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            s_instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            // In Google Play Games, Activate also installs the platform as Social.Active; this
            // stub only logs and returns Instance, so UnityEngine.Social keeps its own local user.
            Engine.Write("GooglePlayGames: activated");
            return Instance;
        }

        /// <summary>The saved-games client, or null when the configuration did not enable saved games.</summary>
        public ISavedGameClient SavedGame
        {
            get { return m_configuration.IsSavedGamesEnabled ? m_savedGame : null; }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Engine.Write("GooglePlayGames: ShowLeaderboardUI '" + leaderboardId + "'");
            UnityEngine.Social.ShowBoard(leaderboardId);
        }
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            userName = displayName;
            id = playerId;
            AvatarURL = avatarUrl;
        }

        public string userName { get; private set; }
        public string id { get; private set; }
        public string AvatarURL { get; private set; }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Success values are above zero (see CommonTypesUtil.StatusIsSuccess).</summary>
    public enum ResponseStatus
    {
        Success = 1,
        InternalError = -2
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool IsSavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool m_savedGames;

            public Builder EnableSavedGames()
            {
                m_savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsSavedGamesEnabled = m_savedGames };
            }
        }
    }
}
