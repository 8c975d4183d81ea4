// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): Activate sets
// Social.Active; sign-in succeeds; achievements are reported and answer true.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool> callback)
        {
            Host.Report("[playgames] signed in");
            callback(true);
        }
        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            Host.Report("[playgames] achievement " + id + " +" + steps);
            callback(true);
        }
        public void SignOut() => Host.Report("[playgames] signed out");
    }
}
