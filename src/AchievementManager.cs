using UnityEngine;

/// <summary>
/// Reports the game's achievements through Social as the run reaches them.
/// </summary>
public class AchievementManager : SingletonBehaviour<AchievementManager>
{
    public const string Liftoff = "achievement_liftoff";
    public const string PerfectStage = "achievement_perfect_stage";
    public const string Kaboom = "achievement_kaboom";
    public const string ReachedPeak = "achievement_reached_peak";
    public const string NewLook = "achievement_new_look";
    public const string SoftLanding = "achievement_soft_landing";

    public void OnStartCountdown()
    {
        Report(Liftoff);
    }

    /// <summary>
    /// Only a stage changed at the best rating counts.
    /// </summary>
    public void OnEngineChanged(float scale)
    {
        if (scale < Constants.PerfectScale3)
        {
            Report(PerfectStage);
        }
    }

    public void OnRocketExplosion()
    {
        Report(Kaboom);
    }

    public void OnPeakAchieved()
    {
        Report(ReachedPeak);
    }

    public void OnCustomizationItemReceived(CustomizationItem item)
    {
        Report(NewLook);
    }

    public void OnParachuteLand()
    {
        Report(SoftLanding);
    }

    void Report(string id)
    {
        Social.ReportProgress(id, 100.0, success => { });
    }
}
