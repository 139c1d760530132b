/*
 * Counts down to the next free spin in a static value shared by all instances and shows it as
 * hours, minutes and seconds. The remaining time goes to PlayerPrefs on pause. On resume,
 * TimeManager's events pass the seconds spent away, which are subtracted from it. InitializeTime
 * does the same at launch from TimeManager's measured gap. A free spin is active once the value is
 * at or below zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerTimer : MonoBehaviour
{
    public Action OnFreeSpinEnabled;

    private static string m_keyID = "SpinnerTimeLeft";

    public static float TimeLeftForSpinInSeconds { get; private set; }

    public static bool FreeSpinActive { get { return TimeLeftForSpinInSeconds <= 0; } }

    public GameObject m_content;

    public Text m_hours;
    public Text m_minutes;
    public Text m_seconds;

    public static void InitializeTime()
    {
        float secondsPassed = TimeManager.Instance.SecondsSinceSuspend;
        // With no saved value the full cooldown is assumed. Example: 3600 saved and 1000 seconds
        // away leaves 2600.
        float timeAtPause = PlayerPrefs.GetFloat(m_keyID, Constants.FreeSpinCooldownInSeconds);

        TimeLeftForSpinInSeconds = timeAtPause - secondsPassed;
    }

    private void OnEnable()
    {
        TimeManager.OnApplicationPaused += OnPause;
        TimeManager.OnApplicationUnpaused += OnUnpause;
    }

    private void OnDisable()
    {
        TimeManager.OnApplicationPaused -= OnPause;
        TimeManager.OnApplicationUnpaused -= OnUnpause;
    }

    public void SetEnabled(bool enabled)
    {
        m_content.SetActive(enabled);
    }

    private void OnPause()
    {
        PlayerPrefs.SetFloat(m_keyID, TimeLeftForSpinInSeconds);
    }

    private void OnUnpause(int secondsSinceSuspend)
    {
        float timeAtPause = PlayerPrefs.GetFloat(m_keyID, Constants.FreeSpinCooldownInSeconds);

        // The saved value, not the in-memory one, is the base, so only time spent suspended is
        // taken off.
        TimeLeftForSpinInSeconds = timeAtPause - secondsSinceSuspend;
    }

    private void Update()
    {
        // Frame time comes off every frame, and the display truncates to whole seconds.
        TimeLeftForSpinInSeconds -= Time.deltaTime;

        SetTime((int)TimeLeftForSpinInSeconds);
    }

    public void SetTime(int seconds)
    {
        m_hours.text = TimeFormat.GetTimeAsString(seconds, TimeFormat.Type.Hours);
        m_minutes.text = " " + TimeFormat.GetTimeAsString(seconds, TimeFormat.Type.Minutes);
        m_seconds.text = " " + TimeFormat.GetTimeAsString(seconds, TimeFormat.Type.Seconds);
    }

    public void ResetTimer()
    {
        // The value is written to PlayerPrefs at once, so the restarted cooldown survives even
        // before the next pause saves it.
        TimeLeftForSpinInSeconds = Constants.FreeSpinCooldownInSeconds;
        PlayerPrefs.SetFloat(m_keyID, Constants.FreeSpinCooldownInSeconds);
    }

    public static void SetTimerToZero()
    {
        TimeLeftForSpinInSeconds = 0f;
        PlayerPrefs.SetFloat(m_keyID, TimeLeftForSpinInSeconds);
    }
}
