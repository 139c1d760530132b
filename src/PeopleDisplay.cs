/*
 * Shows how many people live on the planet reached from the current origin, Mars from Earth and
 * Europa from Mars, and animates changes. Each Mars or Europa people event restarts a count from
 * the last target to the saved total, with a temporary "+n" label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PeopleDisplay : MonoBehaviour
{
	public GameObject m_visuals;
	public Text m_amountText;
	public Text m_addAmountText;

	/// <summary>
	/// Target of the latest count, used as the start of the next one even if that count was cut
	/// short.
	/// </summary>
	private float oldCount;

	private Coroutine m_countRoutine;

	public ButtonPlanets m_planets;

    private void Start()
    {
        int peopleAmount = 0;

		if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
			peopleAmount = SaveData.GetPeopleAmountOnMars();
		else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
			peopleAmount = SaveData.GetPeopleAmountOnEuropa();

        oldCount = peopleAmount;
        m_amountText.text = peopleAmount.ToString();
        m_addAmountText.gameObject.SetActive(false);

		m_planets.SetPlanet(GameManager.CurrentPlanet.Origin, ButtonPlanets.Type.PeopleDisplay);
    }

    public void Hide()
    {
        m_visuals.SetActive(false);
    }

    public void Show()
    {
        m_visuals.SetActive(true);
    }

    private void OnEnable()
    {
		ResourceManager.OnPeopleAmountChangedOnMars += AddToAmount;
		ResourceManager.OnPeopleAmountChangedOnEuropa += AddToAmount;
    }

    private void OnDisable()
    {
		ResourceManager.OnPeopleAmountChangedOnMars -= AddToAmount;
		ResourceManager.OnPeopleAmountChangedOnEuropa -= AddToAmount;
    }

    // event
    private void AddToAmount(int add)
    {
        // Only one count runs at a time; a new event cancels the running one.
        if (m_countRoutine != null)
            StopCoroutine(m_countRoutine);

		// Origins other than Earth and Mars leave the target at 0.
		float newAmount = 0;

		if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
			newAmount = SaveData.GetPeopleAmountOnMars();
		else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
			newAmount = SaveData.GetPeopleAmountOnEuropa();

        m_countRoutine = StartCoroutine(CountSequence(oldCount, newAmount, add));
        oldCount = newAmount;
    }

    /// <summary>
    /// With start 40, end 50 and add 10, the label shows "+10" for a second; then at completion 0.5
    /// the total reads 45 and the label "+5", and after about two seconds the total is set to
    /// exactly 50.
    /// </summary>
    IEnumerator CountSequence(float start, float end, int add)
    {
        // add text
        if(add > 0)
        {
            m_addAmountText.gameObject.SetActive(true);
            m_addAmountText.text = "+" + add.ToString();
            yield return new WaitForSeconds(1.0f);
        }

        // count anim
        float completion = 0.0f;
        while (completion < 1.0f)
        {
            float value = Mathf.Lerp(start, end, completion);
            m_amountText.text = ((int)value).ToString();

            float addValue = Mathf.Lerp(add, 0, completion);
            m_addAmountText.text = "+" + ((int)addValue).ToString();

            completion += Time.deltaTime * 0.5f;
            yield return new WaitForEndOfFrame();
        }

        // Writing the end value directly covers the loop stopping just short of completion 1.
        m_amountText.text = ((int)end).ToString();
        m_addAmountText.text = "+" + 0;
        
        yield return new WaitForSeconds(1.0f);

        m_addAmountText.gameObject.SetActive(false);
    }
}
