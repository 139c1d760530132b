using System;
using UnityEngine;

/// <summary>
/// Leaderboard reports through Social; signs the player in first when needed and tells the pages
/// how the sign-in went.
/// </summary>
public static class SocialManager
{
    public static Action OnSignIn;
    public static Action OnSignOut;

    public static void ReportHighscore(int score, LeaderboardID.ID id)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, id.ToString(), success => { });
            return;
        }

        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                if (OnSignIn != null) { OnSignIn(); }
                Social.ReportScore(score, id.ToString(), reported => { });
            }
            else
            {
                if (OnSignOut != null) { OnSignOut(); }
            }
        });
    }
}
