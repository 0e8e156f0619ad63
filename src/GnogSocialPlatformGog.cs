/*
 * Implements Unity's ISocialPlatform. Its only state is localUser, which creates one GnogUserGog
 * on first read and returns that same object afterward. The create methods return null and
 * GetLoading returns false. The remaining methods take their arguments and return.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GnogSocialPlatformGog : ISocialPlatform {
    ILocalUser _localUser;

    public ILocalUser localUser{
        get{
            // The user object exists only after the first read, and every later read returns that
            // same instance.
            if (_localUser == null) _localUser = new GnogUserGog();
            return _localUser;
        }
    }

    public void Authenticate(ILocalUser user, System.Action<bool> callback){
    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
    }

    /// <summary>
    /// Callers get null here and must check it before use.
    /// </summary>
    public IAchievement CreateAchievement(){
        return null;
    }

    /// <summary>
    /// Returns null as well, so any leaderboard code needs the same null check.
    /// </summary>
    public ILeaderboard CreateLeaderboard(){
        return null;
    }

    public bool GetLoading(ILeaderboard board){
        return false;
    }

    public void LoadAchievementDescriptions(System.Action<IAchievementDescription[]> callback){
    }

    public void LoadAchievements(System.Action<IAchievement[]> callback){
    }

    public void LoadFriends(ILocalUser user, System.Action<bool> callback){
    }

    public void LoadScores(ILeaderboard board, System.Action<bool> callback){
    }

    public void LoadScores(string leaderboardID, System.Action<IScore[]> callback){
    }

    public void LoadUsers(string[] userIDs, System.Action<IUserProfile[]> callback){
    }

    public void ReportProgress(string achievementID, double progress, System.Action<bool> callback){
    }

    public void ReportScore(long score, string board, System.Action<bool> callback){
    }

    public void ShowAchievementsUI(){
    }

    public void ShowLeaderboardUI(){
    }
}
