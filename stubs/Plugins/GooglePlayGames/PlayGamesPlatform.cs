// Stand-in for the Google Play Games plugin (PlayGamesPlatform): there is no Google account here,
// so its local user is never signed in and sign-in always fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser { get { return user; } }

        // Makes this platform the one Social uses.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            user.Authenticate(callback);
        }

        // Nobody is ever signed in, so there is nothing to sign out of.
        public void SignOut()
        {
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string id { get { return string.Empty; } }
        public string userName { get { return string.Empty; } }
        public Texture2D image { get { return null; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
