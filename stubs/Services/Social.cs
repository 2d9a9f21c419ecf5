// Stand-in for UnityEngine's Social and UnityEngine.SocialPlatforms' ILocalUser: sign-in answers with
// a local user; achievement progress is recorded here instead of on a game service.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        /// Achievement id to the last progress reported.
        public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress[achievementID] = progress;
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            foreach (KeyValuePair<string, double> entry in ReportedProgress)
            {
                Debug.Log("Achievement " + entry.Key + ": " + entry.Value);
            }
        }
    }
}
