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

    public void ShowIndividualTutorial(Tutorial tutorial)
    {
        m_pages[(int)tutorial].Open();
        SaveData.SetTutorialShown(tutorial);
    }

    public void ShowTutorials()
    {
        StopAllCoroutines();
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

            while (m_pages[i].IsOpen)
            {
                yield return null;
            }
        }
    }
}
