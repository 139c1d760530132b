/*
 * Measures how long the app was away. It saves a UTC timestamp string in PlayerPrefs on pause and
 * compares it with the current UTC time at launch and on resume. Pause first raises
 * OnApplicationPaused so listeners save their state, then stores the stamp. Resume recomputes
 * SecondsSinceSuspend, passes it to OnApplicationUnpaused listeners, and shows the welcome page
 * when an in-game UI exists. While the save still marks the first launch, an unpause only records
 * the launch and stops.
 */
using System;
using System.Globalization;
using UnityEngine;

public class TimeManager : SingletonBehaviour<TimeManager>
{
    public static Action<int> OnApplicationUnpaused;

    public static Action OnApplicationPaused;

    /// <summary>
    /// Stays zero when no stamp has ever been saved.
    /// </summary>
    public int SecondsSinceSuspend { get; private set; }

    public override void Awake()
    {
        base.Awake();

        if (PlayerPrefs.HasKey("SuspendTimeStamp"))
        {
            DateTime dateTimeOnSuspension = ConvertStringToDateTime(PlayerPrefs.GetString("SuspendTimeStamp"));
            SecondsSinceSuspend = SecondsBetweenDateTimes(DateTime.UtcNow, dateTimeOnSuspension);
        }
    }

    public void SaveCurrentTimeStamp()
    {
        // Stored in the invariant culture's format, so a change of device language or region
        // between suspend and resume does not change how ConvertStringToDateTime reads it back.
        PlayerPrefs.SetString("SuspendTimeStamp", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
    }

    private int SecondsBetweenDateTimes(DateTime dt1, DateTime dt2)
    {
        // The int cast drops fractional seconds.
        return (int)dt1.Subtract(dt2).TotalSeconds;
    }

    private DateTime ConvertStringToDateTime(string str)
    {
        return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            if (OnApplicationPaused != null)
                OnApplicationPaused();

            SaveCurrentTimeStamp();
        }
        else
        {
            // Returning here skips the recomputation, the event and the welcome page for that
            // unpause.
            if (SaveData.IsFirstLaunchTime())
            {
                SaveData.SetFirstLaunch();
                return;
            }

            SecondsSinceSuspend = SecondsBetweenDateTimes(DateTime.UtcNow, ConvertStringToDateTime(PlayerPrefs.GetString("SuspendTimeStamp")));

            if (OnApplicationUnpaused != null)
                OnApplicationUnpaused(SecondsSinceSuspend);

            if (IngameUIManager.Instance != null)
                IngameUIManager.Instance.ShowWelcomePage();
        }
    }
}
