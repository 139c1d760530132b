using UnityEngine;

/// <summary>
/// Settings: the sound switch, with restore and no-ads wired to their buttons in the scene.
/// </summary>
public class SettingsPage : UIPage
{
    public GameObject m_soundOn;
    public GameObject m_soundOff;

    protected override bool IsPopup { get { return true; } }

    public override void Open()
    {
        base.Open();
        UpdateSoundIcon();

        IngameUIManager.Instance.BackButtonAction = Close;
    }

    public override void Close()
    {
        base.Close();

        IngameUIManager.Instance.SetDefaultBackButtonAction();
    }

    // button
    public void ToggleSound()
    {
        AudioManager.SetAudioState(!SaveData.AudioEnabled());
        UpdateSoundIcon();
    }

    void UpdateSoundIcon()
    {
        m_soundOn.SetActive(SaveData.AudioEnabled());
        m_soundOff.SetActive(!SaveData.AudioEnabled());
    }
}
