/*
 * Shows a full-screen image and fades its alpha from opaque to clear over m_fadeTime seconds, then
 * hides it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen image that flashes white and fades out.
/// </summary>
public class ExplosionFlash : SingletonBehaviour<ExplosionFlash>
{
    public Image    m_image;
    public float    m_fadeTime = 0.5f;

    Coroutine       m_flashRoutine;

    void Start()
    {
        m_image.gameObject.SetActive(false);
    }

    public void Flash()
    {
        // A second flash cuts the running fade short, so two loops never write the alpha at once.
        if (m_flashRoutine != null)
        {
            StopCoroutine(m_flashRoutine);
        }
        m_flashRoutine = StartCoroutine(FlashSequence());
    }

    IEnumerator FlashSequence()
    {
        m_image.gameObject.SetActive(true);

        Color c = m_image.color;
        // time runs from 0 to 1 in steps of deltaTime / m_fadeTime, so the default 0.5 ends the
        // fade after about half a second.
        for (float time = 0; time < 1f; time += Time.deltaTime / m_fadeTime)
        {
            c.a = Mathf.Lerp(1f, 0f, time);
            m_image.color = c;
            yield return null;
        }

        m_image.gameObject.SetActive(false);
    }
}
