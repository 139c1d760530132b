/*
 * Acts as the in-game UI hub and holds references to the pages and displays. Start sets the
 * default back action, applies the Mars colonization visuals, shows first-time tutorials and the
 * rank-up or welcome pages, and plays the planet welcome. Countdown, peak, explosion and page
 * openings are routed through here, and several of them change BackButtonAction. Update invokes
 * that action on Escape, and a null action makes Escape do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class IngameUIManager : SingletonBehaviour<IngameUIManager> 
{
    public Action           BackButtonAction;
    
    public CoinDisplay      CoinDisplay;    
    public PeopleDisplay    PeopleDisplay;
    public MainPage         MainPage;
    public CustomizationPage CustomizationPage;        
    public GachaPage        GachaPage;
    public SettingsPage     SettingsPage;    
    public GameOverPage     GameOverPage;    
    public TutorialViewer   TutorialViewer;
    public TutorialPage     MarsLockedTutorial;

    public Text[]           m_enginePieceCountTexts;

    public QuitDialog       QuitDialog;
    public RankPage         RankPage;    
    public WelcomePage      WelcomePage;    

    public GameObject       m_dead;
    
    public RankUpPage       RankUpPage;

    public PauseDialog      PauseDialog;    
    public ButtonPlanets    ButtonPlanets;
    
    public Text             m_planetText;
    public GameObject       m_planetWelcome;

    public GameObject[]     m_colonizationAssets;
    public GameObject[]     m_notColonizationAssets;

    public GenericContainer TopButtons;

    Coroutine               m_marsScreenshotRoutine;

    void Start()
    {
        SetDefaultBackButtonAction();

        CheckColonization();

        UpdateEnginePieceTexts();

        //show the tutorial if it has not yet been shown before
        if (!SaveData.HasTutorialBeenShown())
        {
            TutorialViewer.ShowIndividualTutorial(TutorialViewer.Tutorial.HowToPlay);
        }

        // The Mars flag is saved before the tutorial is shown, so this welcome appears only once.
        if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars && !SaveData.HasAccessedMarsBefore())
        {
            SaveData.SetAccessedMarsBefore();
            TutorialViewer.ShowIndividualTutorial(TutorialViewer.Tutorial.WelcomeToMars);
        }

        if (SaveData.IsNewRankWaiting())
        {
            RankUpPage.Initialize();
        }

        // GameLaunched is cleared after use, so the welcome page shows once per launch and not
        // again when this scene starts again.
        if (Initializer.GameLaunched)
        {
            ShowWelcomePage();
            Initializer.GameLaunched = false;
        }

        //show welcome to new planet text
        AnimateWelcomeToPlanet();
    }

    void AnimateWelcomeToPlanet()
    {
        //only do these shenanigans if this planet is actually available
        bool isPlanetAlreadyActive =  (GameManager.IsPlanetAccessible(Planet.Type.Mars));

        m_planetWelcome.SetActive(isPlanetAlreadyActive);

        if(!isPlanetAlreadyActive){
            return;
        }

        m_planetWelcome.GetComponentInChildren<Animation>().Play();
        m_planetText.GetComponentInChildren<ColorFadeEffect>().StartSequence();

        // The text reads "ON " followed by the planet type's enum name, for example "ON Mars".
        m_planetText.text = "ON " + GameManager.CurrentPlanet.Origin.ToString();
    }


    public void ShowWelcomePage()
    {
        // The null check covers a scene without a PopupManager; any queued popups are cleared
        // before the welcome page shows the offline coins.
        if (PopupManager.Instance != null)
        {
            PopupManager.Instance.ClearPopupStack();
        }

        int offlineCoins = ResourceManager.GetOfflineCoins();

        WelcomePage.Initialize(offlineCoins);
    }

    public void UpdateEnginePieceTexts()
    {
        for (int i = 0; i < m_enginePieceCountTexts.Length; i++)
        {
            m_enginePieceCountTexts[i].text = "你有 " + SaveData.GetEngineCount().ToString() + " 节";
        }
    }

    public void CheckColonization()
    {
        for (int i = 0; i < m_colonizationAssets.Length; i++)
        {
            // The colonization and non-colonization assets are exact complements: when Mars is
            // enabled, only the first set is active.
            m_colonizationAssets[i].SetActive(GameManager.IsPlanetEnabled(Planet.Type.Mars));
        }

        for (int i = 0; i < m_notColonizationAssets.Length; i++)
        {
            m_notColonizationAssets[i].SetActive(!GameManager.IsPlanetEnabled(Planet.Type.Mars));
        }

        if (GameManager.IsPlanetEnabled(Planet.Type.Mars) && !SaveData.HasMarsColonizationTutorialBeenShown())
        {
            TutorialViewer.ShowIndividualTutorial(TutorialViewer.Tutorial.MarsUnlock);
        }
    }

    public void ShowButtonsOnPlanetAfterLanding()
    {
        MainPage.SetButtonsAfterLanding();
    }

    public void SetDefaultBackButtonAction()
    {
        BackButtonAction = OpenQuitDialog;
    }

    public void OpenQuitDialog()
    {
        QuitDialog.Open();
    }

    public void OnStartCountdown()
    {
        // Banner ads are skipped in the Windows editor and for players who own no-ads.
        if (!SaveData.OwnsNoAds() && Application.platform != RuntimePlatform.WindowsEditor)
        {
            AdManager.ShowBannerAd();
        }

        // During flight the back key pauses the game instead of opening the quit dialog.
        BackButtonAction = PauseDialog.Pause;

        TopButtons.Disappear();
        CoinDisplay.Hide();
        PeopleDisplay.Hide();

        MainPage.OnStartCountdown();

        m_planetWelcome.SetActive(false);
    }

    /// <summary>
    /// Peak and explosion share the same UI reset: the game-over page sequence, a main page update,
    /// the displays shown again, and the default back action.
    /// </summary>
    public void OnPeakAchieved()
    {
        GameOverPage.OnPeakAchieved();
        MainPage.OnPeakAchieved();

        CoinDisplay.Show();
        PeopleDisplay.Show();

        SetDefaultBackButtonAction();
    }

    public void OnRocketExplosion()
    {
        GameOverPage.OnRocketExplosion();
        MainPage.OnExplosion();
    
        CoinDisplay.Show();
        PeopleDisplay.Show();

        SetDefaultBackButtonAction();

        // The dead marker appears only if people were aboard when the rocket exploded.
        if (ResourceManager.CurrentPeopleInRocket > 0)
        {
            m_dead.SetActive(true);
        }
    }

    public void OpenCustomizationPage()
    {
        m_planetWelcome.SetActive(false);

        TopButtons.Disappear();

        MainPage.Close();
        CustomizationPage.Open();
    }

    public void CloseCustomizationPage()
    {
        // The planet welcome comes back under the same condition AnimateWelcomeToPlanet uses,
        // namely that Mars is accessible.
        if (GameManager.IsPlanetAccessible(Planet.Type.Mars))
        {
            m_planetWelcome.SetActive(true);
        }

        TopButtons.Appear();

        MainPage.Open();
        CustomizationPage.Close();
    }

    public void OpenGachaPage()
    {
        GachaPage.Open();
    }

    public void OpenSettings()
    {
        SettingsPage.Open();
    }

    public void OpenRankPage()
    {
        RankPage.Open();
    }

    public void OpenTutorial()
    {
        TutorialViewer.ShowTutorials();
    }

    public void OpenMarsLockedTutorial()
    {
        MarsLockedTutorial.Open();
    }

    public void ShareScreenshot()
    {
        // Only a landing ending takes a fresh screenshot before sharing; every other ending shares
        // directly.
        if (GameManager.Instance.EndReason == GameManager.EndSituation.LandedOnPlanet)
        {
            //check ob die Coroutine schon läuft, verhindert doppeltes Drücken
            if(m_marsScreenshotRoutine != null){
                return;
            }

            m_marsScreenshotRoutine = StartCoroutine(MarsScreenshotSequence());
        }
        else
        {
            SharePlatform.Instance.Share();
        }
    }

    IEnumerator MarsScreenshotSequence()
    {
        // Share runs 0.2 s after the screenshot request, and clearing the field afterwards lets a
        // later press start a new sequence.
        SharePlatform.Instance.TakeScreenshot(0.1f);
        yield return new WaitForSeconds(0.2f);

        SharePlatform.Instance.Share();

        m_marsScreenshotRoutine = null;
    }

    public void OnSwipe(SwipeInput.Direction dir)
    {
        //only swipe while in game
        if (GameManager.State != GameState.GameInProgress)
            return;
        
        if (dir == SwipeInput.Direction.Right && CustomizationPage.IsOpen)
        {
            CloseCustomizationPage();
        }
    }
    
    public void PurchaseNoAds()
    {
        IAPManager.Instance.BuyPremium();
    }

    void Update()
    {
        // GetKeyUp fires once per release, and Unity maps the Android back button to Escape, so
        // each press invokes the current action once.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (BackButtonAction != null)
            {
                BackButtonAction();
            }
        }
        
        // In the Windows editor only, pressing M adds 37 coins.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                ResourceManager.AddCoins(37);
            }
        }
    }

    public void ChangePlanet()
    {
        //if planet is locked, open tutorial guiding to mars
        if (!GameManager.IsPlanetAccessible(Planet.Type.Mars))
        {
            TutorialViewer.ShowIndividualTutorial(TutorialViewer.Tutorial.AccessMars);
            return;
        }

        //distinguish where we want to go by checking out what origin the current planet has
        if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
        {
            // This toggles the planet: Earth goes to Mars, and any other origin goes to Earth.
            GameManager.LoadPlanet(Planets.GetPlanet(Planet.Type.Mars));
        }
        else
        {
            GameManager.LoadPlanet(Planets.GetPlanet(Planet.Type.Earth));
        }
    }
}
