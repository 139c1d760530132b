/*
 * Drives the pre-launch main menu, keeping the add-engine button, its price label, the
 * customization highlight, rank label, planets button and people-in-rocket counter in step with
 * coins, saved engines and game state. Start does the full refresh, and Open reruns it. Coin and
 * rocket-people events from ResourceManager update parts of the page between opens.
 * OnStartCountdown hides the menu at launch, OnPeakAchieved and OnExplosion bring back the best
 * score, and DoUnload counts the rocket's people down after crediting them to the destination
 * planet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainPage : UIPage
{
    public BestScoreDisplay m_bestScoreDisplay;
    public GameObject m_addPieceButton;
    public GameObject m_customizationButton;
    public GameObject m_nextPiecePriceContainer;
    public Text m_nextPiecePriceText;
    public Image m_capsuleIcon;
    public GameObject m_flickerCustomization;

	public GameObject m_buttonAddPeople;

	// people on rocket
	public GameObject m_peopleInRocketContent;
	public GameObject m_buttonMarsTutorial;
	public Text m_peopleInRocketText;

	// planets
	public GameObject m_buttonPlanets;
    
    // misc
    public GameObject m_spinnerButton;

    public Animation m_peopleInRocketAnimator;
    public AnimationClip m_peopleMoveToTopClip;

    // rank
    public GameObject m_rankContent;
    public Text m_rankName;
    public Text m_rankNumber;
    
    public void Start()
    {
        HideNextPieceContainer();

        // Engine slots remain while the saved count is below the rocket's setup length, e.g. 3 of
        // 5; at 5 of 5 there is no next piece, so the button is hidden instead of priced.
        if (SaveData.GetEngineCount() < Rocket.Instance.EngineSetup.Length)
        {
            m_nextPiecePriceText.text = ResourceManager.GetNextPiecePrice().ToString();
            CheckFinances(0);
        }
        else
        {
            m_addPieceButton.SetActive(false);
            HideNextPieceContainer();
        }

        UpdateCustomizationIcon();
        UpdateAddPieceButton();

        CheckFlickerings(0);
        InitializeRank();

		// check for button add people
		m_buttonAddPeople.GetComponent<ButtonAddPeople>().CheckFinance(0);

		// The counter is hidden when the rocket carries nobody; UpdatePeopleInRocket shows it
		// again once the count changes.
		if (ResourceManager.CurrentPeopleInRocket <= 0)
			m_peopleInRocketContent.SetActive(false);

		bool planetsEnabled = GameManager.IsPlanetEnabled(Planet.Type.Mars);
		m_buttonPlanets.SetActive(planetsEnabled);
    }

    /// <summary>
    /// Subscribing here and removing the same handlers in OnDisable keeps a disabled page from
    /// reacting to coin or people changes.
    /// </summary>
    private void OnEnable()
    {
        ResourceManager.OnCoinAmountChanged += CheckFinances;
		ResourceManager.OnPeopleAmountChangedInRocket += UpdatePeopleInRocket;
	}

    private void OnDisable()
    {
        ResourceManager.OnCoinAmountChanged -= CheckFinances;
		ResourceManager.OnPeopleAmountChangedInRocket -= UpdatePeopleInRocket;
	}

	public void SetButtonsAfterLanding()
	{
		if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
			m_buttonPlanets.SetActive(true);
	}

    /// <summary>
    /// Runs on every coin change but acts only in the Begin state. With a price of 100, 60 coins
    /// and 3 of 5 engines fitted, the first branch shows the price and hides the button.
    /// </summary>
    private void CheckFinances(int change)
    {
        if (GameManager.State != GameState.Begin)
            return;

        if (!ResourceManager.HasEnoughCoins(ResourceManager.GetNextPiecePrice()) && SaveData.GetEngineCount() < Rocket.Instance.EngineSetup.Length)
        {
            m_nextPiecePriceContainer.SetActive(true);
            m_addPieceButton.SetActive(false);
        }
        else
        {
            m_nextPiecePriceContainer.SetActive(false);
            m_addPieceButton.SetActive(true);
        }

		// update the button text
		UpdateAddPieceButton();

        // The customization highlight depends on the same coin total, so it is rechecked here.
        CheckFlickerings(0);
    }

    private void InitializeRank()
    {
        Rank rank = Ranks.GetCurrentRank();

        m_rankName.text = rank.Title.ToUpper();
        // Rank index counts from zero, so index 0 is shown as rank 1.
        m_rankNumber.text = (rank.Index + 1).ToString();
    }

	public void UpdatePeopleInRocket()
	{
		m_peopleInRocketContent.SetActive(true);
		m_peopleInRocketText.text = ResourceManager.CurrentPeopleInRocket.ToString();
	}

    public override void Open()
    {
        base.Open();
        // Rerunning Start makes every opening redo the whole refresh.
        Start();
    }

    private void UpdateAddPieceButton()
    {
        // Calls the button's own Start directly so it rereads its state.
        m_addPieceButton.GetComponent<ButtonAddPiece>().Start();
    }

    public void CheckFlickerings(int change = 0)
    {
        // Switched off first, so it stays on only while an item is affordable and some items are
        // still unowned.
        m_flickerCustomization.SetActive(false);

        if (ResourceManager.HasEnoughCoins(ResourceManager.CustomizationItemCost) && !SaveData.HasPlayerGotAllCustomizationItems())
            m_flickerCustomization.SetActive(true);
    }

    public void UpdateCustomizationIcon()
    {
        m_capsuleIcon.sprite = SaveData.GetLastUsedCustomizationItem().Sprite;
    }

    public void HideNextPieceContainer()
    {
        m_nextPiecePriceContainer.SetActive(false);
    }
    
    public void OnStartCountdown()
    {
        HideNextPieceContainer();
        m_bestScoreDisplay.Hide();
        m_addPieceButton.SetActive(false);
        m_customizationButton.SetActive(false);
        m_rankContent.SetActive(false);
		m_buttonAddPeople.SetActive(false);
		m_buttonMarsTutorial.SetActive(false);
		m_buttonPlanets.SetActive(false);
		m_spinnerButton.SetActive(false);

        // The clip is played by name, so it must be in this Animation's clip list.
        m_peopleInRocketAnimator.Play(m_peopleMoveToTopClip.name);
    }

    // event
    public void OnPeakAchieved()
    {
        m_bestScoreDisplay.Show();

		int people = ResourceManager.CurrentPeopleInRocket;

		// People are credited without animation only if the planet was reached: to Mars from an
		// Earth origin, to Europa from a Mars origin.
		if (GameManager.Instance.IsPlanetReached())
		{
			if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
				ResourceManager.AddPeopleOnMars(people, ResourceManager.AddStyle.SaveNoAnimation);
			else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
				ResourceManager.AddPeopleOnEuropa(people, ResourceManager.AddStyle.SaveNoAnimation);
		}
    }

    // event
    public void OnExplosion()
    {
        m_bestScoreDisplay.Show();
    }

    // button
	public void DoUnload()
    {
        // Always run as a success, so the planet check inside decides whether people are credited.
        StartCoroutine(CountPeopleDown(true));
    }

    IEnumerator CountPeopleDown(bool success)
    {
        int people = ResourceManager.CurrentPeopleInRocket;

        // save people first
        if (success && GameManager.Instance.IsPlanetReached())
        {
            // Same destination choice as OnPeakAchieved, but with the JustAnimate style.
            if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
                ResourceManager.AddPeopleOnMars(people, ResourceManager.AddStyle.JustAnimate);
            else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
                ResourceManager.AddPeopleOnEuropa(people, ResourceManager.AddStyle.JustAnimate);
        }

        yield return new WaitForSeconds(1.0f);

        m_bestScoreDisplay.Show();
        m_bestScoreDisplay.UpdateScoreText();

        // unload anim
        float completion = 0.0f;
        // completion grows by half the frame time, so the count takes about two seconds; with 120
        // people it shows 60 at completion 0.5. The int cast truncates the shown value.
        while (completion < 1.0f)
        {
            float value = Mathf.Lerp(people, 0, completion);
            m_peopleInRocketText.text = ((int)value).ToString();
            completion += Time.deltaTime * 0.5f;
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        m_peopleInRocketContent.SetActive(false);
    }
}
