/*
 * Shows the saved best score in a text field, refreshing it from save data on start and each time
 * the panel is shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreDisplay : MonoBehaviour
{
    public GameObject m_content;
    public Text m_scoreText;

    void Start()
    {
        UpdateScoreText();
    }

    public void Hide()
    {
        m_content.SetActive(false);
    }

    public void Show()
    {
        UpdateScoreText();
        m_content.SetActive(true);
    }

    public void UpdateScoreText()
    {
        m_scoreText.text = SaveData.GetBestScore().ToString();
    }
}
