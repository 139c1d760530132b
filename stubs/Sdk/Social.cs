// Stand-in for the engine's Social API (UnityEngine.Social) over a sign-in service that is not
// rebuilt: it refuses sign-in unless a test lets it accept, and reports fail while signed out.
using System;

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
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get { return s_signedIn; } }

            public void Authenticate(Action<bool> callback)
            {
                s_signedIn = SignInAccepted;
                Player.Report("sign-in: " + (s_signedIn ? "signed in" : "failed"));
                callback(s_signedIn);
            }
        }

        static bool s_signedIn;

        /// <summary>Set by a test only: the service accepts the next sign-in.</summary>
        public static bool SignInAccepted;

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (s_signedIn) Player.Report("score reported: " + score + " to " + board);
            callback(s_signedIn);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (s_signedIn) Player.Report("achievement reported: " + achievementID);
            callback(s_signedIn);
        }
    }
}
