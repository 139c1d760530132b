/*
 * A press-and-hold button that adds people to the rocket. A press buys once, and holding keeps
 * buying at a rising rate until release. While enabled, it listens for coin changes and shows its
 * active or not-active visual by whether the current coins cover the current people price. It also
 * rechecks that after each purchase. On start, once Mars is enabled, it makes a zero-person add
 * call and shows a tutorial if the save says it has not been shown. The first purchase hides that
 * tutorial.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAddPeople : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text[] m_priceTexts;

    public GameObject m_contentActive;
    public GameObject m_contentNotActive;

    public GameObject m_tutorial;

    /// <summary>
    /// Holds the running repeat-buy loop so a release or a new press can stop it.
    /// </summary>
    private Coroutine m_holdRoutine;

    private IEnumerator Start()
    {
        for (int i = 0; i < m_priceTexts.Length; i++)
        {
            m_priceTexts[i].text = ResourceManager.CurrentPeoplePrice.ToString();
        }

        CheckFinance();

        yield return new WaitForSeconds(0.02f);

        if (GameManager.IsPlanetEnabled(Planet.Type.Mars))
        {
            ResourceManager.AddPeopleToRocket(0);
            if(!SaveData.HasAddPeopleTutorialBeenShown())
                m_tutorial.SetActive(true);
        }
    }

    private void OnEnable()
    {
        ResourceManager.OnCoinAmountChanged += CheckFinance;
    }

    private void OnDisable()
    {
        ResourceManager.OnCoinAmountChanged -= CheckFinance;
    }

    public void OnPointerDown(PointerEventData data)
    {
        Buy();
        // Stops any earlier hold loop first so two repeat loops never run at once.
        if (m_holdRoutine != null)
            StopCoroutine(m_holdRoutine);

        m_holdRoutine = StartCoroutine(Hold());
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Release only ends the repeat loop; the purchase made on press stands.
        if (m_holdRoutine != null)
            StopCoroutine(m_holdRoutine);
    }

    private IEnumerator Hold()
    {
        yield return new WaitForSeconds(0.225f);

        // After the first 0.225 s delay, eleven buys follow 0.125 s apart while the count goes
        // from 50 to 40. Forty more follow at 0.070 s while it goes from 39 to 0, then every 0.035
        // s until release.
        int timesToSpeedUp = 50;
        while (true)
        {
            if (timesToSpeedUp >= 40)
            {
                yield return new WaitForSeconds(0.125f);
            }
            else if (timesToSpeedUp >= 0)
            {
                yield return new WaitForSeconds(0.070f);
            }
            else
            {
                yield return new WaitForSeconds(0.035f);
            }

            timesToSpeedUp--;

            Buy();
        }
    }

    public void Buy()
    {
        if (ResourceManager.HasEnoughCoins(ResourceManager.CurrentPeoplePrice))
        {
            ResourceManager.DeductCoins(ResourceManager.CurrentPeoplePrice);
            ResourceManager.AddPeopleToRocket(1, false);

            // The labels are rewritten from CurrentPeoplePrice after the purchase, so they show
            // whatever price applies once the person is added.
            for (int i = 0; i < m_priceTexts.Length; i++)
            {
                m_priceTexts[i].text = ResourceManager.CurrentPeoplePrice.ToString();
            }

            CheckFinance();

            AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.spawnPeople, 0.5f);
            m_tutorial.SetActive(false);
        }
    }

    /// <summary>
    /// The int parameter is ignored; it lets this method be added to OnCoinAmountChanged, which
    /// passes an int.
    /// </summary>
    public void CheckFinance(int change = 0)
    {
        bool enoughMoney = ResourceManager.CurrentCoinAmount >= ResourceManager.CurrentPeoplePrice;
        SetActive(enoughMoney);

    }

    /// <summary>
    /// The two contents are opposite states, so exactly one of them is visible after each call.
    /// </summary>
    public void SetActive(bool active)
    {
        m_contentActive.SetActive(active);
        m_contentNotActive.SetActive(!active);
    }
}
