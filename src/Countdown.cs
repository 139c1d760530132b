/*
 * Runs a three-step countdown. At start the countdown container is hidden and the tap-to-start
 * prompt is shown. StartCountdown hides the prompt and runs a coroutine that shows 3, 2 and 1,
 * each with its own sound and 0.75 seconds apart, then hides the container.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Countdown : SingletonBehaviour<Countdown> 
{    
    public GameObject m_countDownContainer;
    public Text m_countdownText;
    public Text m_tapToStart;

    void Start()
    {
        m_countDownContainer.SetActive(false);
        m_tapToStart.gameObject.SetActive(true);
    }

    public void StartCountdown()
    {
        StartCoroutine(CountdownSequence());
    }

    IEnumerator CountdownSequence()
    {
        m_tapToStart.gameObject.SetActive(false);
        m_countDownContainer.SetActive(true);

        // Each number stays on screen this long, so the whole sequence takes 3 × 0.75 = 2.25
        // seconds.
        float delay = .75f;

        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.countDown03);
        m_countdownText.text = "3";
        yield return new WaitForSeconds(delay);

        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.countDown02);
        m_countdownText.text = "2";
        yield return new WaitForSeconds(delay);

        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.countDown01);
        m_countdownText.text = "1";
        yield return new WaitForSeconds(delay);

        m_countDownContainer.SetActive(false);
    }
}
