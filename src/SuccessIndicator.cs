using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a stage tap's rating for a moment: the smaller the stage's scale at the tap, the better.
/// </summary>
public class SuccessIndicator : SingletonBehaviour<SuccessIndicator>
{
    public GameObject   m_content;
    public Text         m_text;
    public float        m_showTime = 0.75f;

    /// <summary>
    /// One rating text per Constants.PerfectScale1, 2 and 3.
    /// </summary>
    public string[]     m_ratingTexts = { "GOOD", "GREAT", "PERFECT" };

    Coroutine           m_showRoutine;

    void Start()
    {
        m_content.SetActive(false);
    }

    public void ShowCorrectIndicator(float scale)
    {
        int rating = 0;
        if (scale < Constants.PerfectScale3)
        {
            rating = 3;
        }
        else if (scale < Constants.PerfectScale2)
        {
            rating = 2;
        }
        else if (scale < Constants.PerfectScale1)
        {
            rating = 1;
        }

        if (rating == 0)
        {
            return;
        }

        m_text.text = m_ratingTexts[rating - 1];
        AudioManager.Instance.PlayPerfect(1f + (rating - 1) * 0.1f);

        if (m_showRoutine != null)
        {
            StopCoroutine(m_showRoutine);
        }
        m_showRoutine = StartCoroutine(ShowSequence());
    }

    IEnumerator ShowSequence()
    {
        m_content.SetActive(true);
        yield return new WaitForSeconds(m_showTime);
        m_content.SetActive(false);
    }
}
