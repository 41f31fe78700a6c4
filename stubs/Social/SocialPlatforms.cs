// Stand-in for UnityEngine.SocialPlatforms (IUserProfile, ILocalUser, IScore and their
// implementations): the user and score records behind UnityEngine.Social.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        string userID { get; }
        DateTime date { get; }
        string formattedValue { get; }
        int rank { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>The device's player, signed in as soon as asked.</summary>
    public class LocalUser : ILocalUser
    {
        public string userName { get { return "Player"; } }
        public string id { get { return "local_player"; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Unity's LocalUser hands sign-in to the active social platform; this stub signs in at
            // once, always succeeds and calls back before returning.
            authenticated = true;
            StandIn.Engine.Write("Social: " + id + " signed in");
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class Score : IScore
    {
        public Score(string leaderboardID, long value, string userID, DateTime date, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; private set; }
        public long value { get; private set; }
        public string userID { get; private set; }
        public DateTime date { get; private set; }
        public string formattedValue { get { return value.ToString(); } }
        public int rank { get; private set; }
    }
}
