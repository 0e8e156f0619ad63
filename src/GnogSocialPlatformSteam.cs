/*
 * Implements Unity's ISocialPlatform. A lazily created GnogUserSteam serves as the local user and
 * is the class's only stored state. The create methods return null and GetLoading returns false.
 * The remaining methods, including both Authenticate overloads and ReportProgress, take their
 * arguments and return.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;

public class GnogSocialPlatformSteam : ISocialPlatform {
    ILocalUser _localUser;

    public ILocalUser localUser{
        get{
            // The first read creates the user and later reads return that same instance.
            if (_localUser == null) _localUser = new GnogUserSteam();
            return _localUser;
        }
    }

    public void Authenticate(ILocalUser user, System.Action<bool> callback){
    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
    }

    /// <summary>
    /// Private method named like MonoBehaviour.StartCoroutine; as this class is not a component, it
    /// has no link to Unity's coroutine scheduler.
    /// </summary>
    void StartCoroutine(IEnumerator enumerator){
    }

    /// <summary>
    /// Callers receive null and must check it before use.
    /// </summary>
    public IAchievement CreateAchievement(){
        return null;
    }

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
