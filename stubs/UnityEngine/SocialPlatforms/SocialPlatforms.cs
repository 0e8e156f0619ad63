// Stand-in for UnityEngine.SocialPlatforms: the interfaces declare exactly the members the game's own platform,
// user and achievement classes implement. Local is the default platform (the engine has one of that name): it
// authenticates its user at once and records every reported achievement with its progress, for tests to read.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's enum also has OnlineAndAway, OnlineAndBusy and Playing (1, 2 and 4); only these two
    /// are declared here.
    /// </summary>
    public enum UserState { Online = 0, Offline = 3 }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    /// <summary>
    /// Empty here, where Unity's IScore and ILeaderboard both declare members.
    /// </summary>
    public interface IScore { }

    public interface ILeaderboard { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
    }

    /// <summary>The default platform: a local user that signs in at once; reported progress is kept.</summary>
    public class Local : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }
            public string userName { get { return "Local User"; } }
            public string id { get { return "0"; } }
            public bool isFriend { get { return false; } }
            public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
            public Texture2D image { get { return null; } }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }

            public void Authenticate(Action<bool, string> callback)
            {
                authenticated = true;
                if (callback != null) callback(true, null);
            }

            public void LoadFriends(Action<bool> callback)
            {
                if (callback != null) callback(true);
            }
        }

        readonly LocalUser m_User = new LocalUser();

        /// <summary>Stand-in: each achievement id reported and its latest progress.</summary>
        public readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return m_User; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress[achievementID] = progress;
            if (callback != null) callback(true);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            if (callback != null) callback(new IAchievementDescription[0]);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null) callback(new IAchievement[0]);
        }

        /// <summary>
        /// Gives null, where Unity's Local platform returns a new achievement object;
        /// CreateLeaderboard below likewise gives null.
        /// </summary>
        public IAchievement CreateAchievement() { return null; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            if (callback != null) callback(new IScore[0]);
        }

        public ILeaderboard CreateLeaderboard() { return null; }

        public void ShowAchievementsUI() { }

        public void ShowLeaderboardUI() { }

        public void Authenticate(ILocalUser user, Action<bool> callback) { user.Authenticate(callback); }

        public void Authenticate(ILocalUser user, Action<bool, string> callback) { user.Authenticate(callback); }

        public void LoadFriends(ILocalUser user, Action<bool> callback) { user.LoadFriends(callback); }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public bool GetLoading(ILeaderboard board) { return false; }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            if (callback != null) callback(new IUserProfile[0]);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    /// <summary>Stand-in for UnityEngine.Social: the active platform (a new Local one after EngineLoop.Reset).</summary>
    public static class Social
    {
        static ISocialPlatform s_Active;

        static Social()
        {
            EngineLoop.Resetting += () => s_Active = null;
        }

        public static ISocialPlatform Active
        {
            get { return s_Active ?? (s_Active = new Local()); }
            set { s_Active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
