/*
 * Implements Unity's ISocialPlatform with a lazily created GnogUserOculus as the local user. The
 * single-callback Authenticate wraps its callback in the DoWaitForOculusAuth iterator. It passes
 * that iterator to this class's own private StartCoroutine. Because the class is not a
 * MonoBehaviour, the call does not go through Unity's coroutine scheduler. The other members
 * return null, false or nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using System.Collections;

public class GnogSocialPlatformOculus: ISocialPlatform{
    ILocalUser _localUser;

    public ILocalUser localUser{
        get{
            // Built on first read; every later read returns the same GnogUserOculus.
            if (_localUser == null) _localUser = new GnogUserOculus();
            return _localUser;
        }
    }

    public void Authenticate(ILocalUser user, System.Action<bool> callback){
        // Calling DoWaitForOculusAuth only builds the iterator; its body runs only when something
        // advances it with MoveNext.
        StartCoroutine(DoWaitForOculusAuth(callback));        
    }

    IEnumerator DoWaitForOculusAuth(System.Action<bool> callback){
        yield break;
    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
    }

    /// <summary>
    /// Shares MonoBehaviour.StartCoroutine's name, but it is a private method of this class, and
    /// the call in Authenticate binds to it.
    /// </summary>
    void StartCoroutine(IEnumerator enumerator){
    }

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
