/*
 * Implements Unity's ILocalUser and IUserProfile with constant values: authenticated false, state
 * Offline, underage false, and null for id, userName, image and friends. The one-argument
 * Authenticate reports success straight away, although authenticated still returns false.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GnogUserOculus: IUserProfile, ILocalUser {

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
        // The callback runs before Authenticate returns; passing null throws
        // NullReferenceException.
        callback.Invoke(true);
    }

    public void Authenticate(Action<bool, string> callback) {
    }

    public void LoadFriends(Action<bool> callback) {
    }
}
