using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the tutorial pages, one at a time or all in turn, and records each as shown.
/// </summary>
public class TutorialViewer : MonoBehaviour
{
    public enum Tutorial
    {
        HowToPlay,
        WelcomeToMars,
        MarsUnlock,
        AccessMars
    }

    /// <summary>
    /// One page per Tutorial, in its order.
    /// </summary>
    public TutorialPage[] m_pages;

    /// <summary>
    /// The page opens on the next frame, over whatever the menu opens or clears as it starts.
    /// </summary>
    public void ShowIndividualTutorial(Tutorial tutorial)
    {
        SaveData.SetTutorialShown(tutorial);
        StartCoroutine(OpenNextFrame(m_pages[(int)tutorial]));
    }

    IEnumerator OpenNextFrame(TutorialPage page)
    {
        yield return null;
        page.Open();
    }

    public void ShowTutorials()
    {
        StartCoroutine(ShowTutorialsSequence());
    }

    /// <summary>
    /// Each page opens once the one before it has been closed.
    /// </summary>
    IEnumerator ShowTutorialsSequence()
    {
        for (int i = 0; i < m_pages.Length; i++)
        {
            ShowIndividualTutorial((Tutorial)i);

            while (!m_pages[i].IsOpen)
            {
                yield return null;
            }
            while (m_pages[i].IsOpen)
            {
                yield return null;
            }
        }
    }
}
