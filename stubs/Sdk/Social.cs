// Stand-in for the engine's Social API (UnityEngine.Social) over a sign-in service that is not
// rebuilt: the player is signed out unless a test signs in, and reports fail while signed out.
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
            public bool authenticated { get { return SignedIn; } }

            public void Authenticate(Action<bool> callback)
            {
                Player.Report("sign-in: " + (SignedIn ? "signed in" : "failed"));
                callback(SignedIn);
            }
        }

        /// <summary>Only a test's own call signs the player in.</summary>
        public static bool SignedIn;

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (SignedIn) Player.Report("score reported: " + score + " to " + board);
            callback(SignedIn);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (SignedIn) Player.Report("achievement reported: " + achievementID);
            callback(SignedIn);
        }
    }
}
