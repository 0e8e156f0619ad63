/*
 * Implements Unity's ISocialPlatform with fixed results and no stored state. localUser is always
 * null, the create methods return null and GetLoading returns false. The remaining interface
 * methods return without using their arguments. DestroyPlatform, which is not part of the
 * interface, only writes a log line.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GnogSocialPlatformIos : ISocialPlatform {

    public ILocalUser localUser {
        // Returns null rather than a user object, so code reading localUser from this platform
        // must handle null.
        get { return null; }
    }

    public void Authenticate(ILocalUser user, System.Action<bool> callback) {

    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
    }

    public IAchievement CreateAchievement() {
        return null;
    }

    public ILeaderboard CreateLeaderboard() {
        return null;
    }

    public bool GetLoading(ILeaderboard board) {
        return false;
    }

    public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
    }

    public void LoadAchievements(Action<IAchievement[]> callback) {
    }

    public void LoadFriends(ILocalUser user, Action<bool> callback) {
    }

    public void LoadScores(ILeaderboard board, Action<bool> callback) {
    }

    public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
    }

    public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
    }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
    }

    public void ReportScore(long score, string board, Action<bool> callback) {
    }

    public void ShowAchievementsUI() {
    }

    public void ShowLeaderboardUI() {
    }

	/// <summary>
	/// Public but outside ISocialPlatform, so it can be reached only through a
	/// GnogSocialPlatformIos reference, not through Social.Active.
	/// </summary>
	public void DestroyPlatform() {
		Debug.Log("Destroying IOS");
	}
}
