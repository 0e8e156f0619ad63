/*
 * The Steam local user: implements ILocalUser and IUserProfile with constant values (not
 * authenticated, offline, not underage, no id, name, image or friends). The single-callback
 * Authenticate reports success at once, while authenticated still reads false.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GnogUserSteam: IUserProfile, ILocalUser {

    public bool authenticated {
        get { return false; }
    }

    public IUserProfile[] friends {
        get { return null; }
    }

    public string id {
        get { return null; }
    }

    public Texture2D image {
        get { return null; }
    }

    public bool isFriend {
        get { return false; }
    }

    public UserState state {
        get { return UserState.Offline; }
    }

    public bool underage {
        get { return false; }
    }

    public string userName {
        get { return null; }
    }

    public void Authenticate(Action<bool> callback) {
        // Invokes the callback synchronously, inside the Authenticate call; a null callback throws
        // NullReferenceException.
        callback.Invoke(true);
    }

    public void Authenticate(Action<bool, string> callback) {
    }

    public void LoadFriends(Action<bool> callback) {
    }
}
