/*
 * Shows a pause overlay and freezes time while the rocket is counting down or flying; the
 * app-pause event from TimeManager triggers the same Pause. Pause and Unpause hand the back button
 * to each other, so it toggles.
 */
using UnityEngine;

public class PauseDialog : MonoBehaviour
{
    public GameObject m_content;
    public GameObject m_pauseButton;

    private void OnEnable()
    {
        TimeManager.OnApplicationPaused += Pause;
    }

    private void OnDisable()
    {
        TimeManager.OnApplicationPaused -= Pause;
    }

    // button
    public void Pause()
    {
        // In any other state pausing does nothing.
        if (GameManager.State == GameState.Flying ||
            GameManager.State == GameState.InCountdown)
        {
            // pause time
            UserInput.SetInput(false);
            m_content.SetActive(true);
            Time.timeScale = 0.0f;

            // back button
            IngameUIManager.Instance.BackButtonAction = Unpause;
        }
    }

    // button
    public void Unpause()
    {
        // unpause time
        UserInput.SetInput(true);
        m_content.SetActive(false);
        Time.timeScale = 1.0f;

        // back button
        IngameUIManager.Instance.BackButtonAction = Pause;
    }

    private void Update()
    {
        // Each frame the pause button is shown only in the two states where Pause works.
        bool active = GameManager.State == GameState.Flying ||
                               GameManager.State == GameState.InCountdown;
        m_pauseButton.SetActive(active);
    }
}
