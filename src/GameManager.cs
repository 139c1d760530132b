/*
 * Turns the rocket's height into a score, detects the moment the rocket passes its peak, and ends
 * the run with a record, success or explosion outcome. Planet selection, game state and the
 * OnGameOver, OnIgnition and OnPlanetHasChanged events are static, so they outlive a scene reload.
 * LoadPlanet marks a change that the next Start reports once and then clears. Update calls
 * GameOver(true) at the peak, and GameOver(false) covers the explosion case.
 */
using UnityEngine;
using System;

public class GameManager : SingletonBehaviour<GameManager>
{ 
    public enum EndSituation
    {
        NoRecord,
        NewRecord,
        Explosion,
        LandedOnPlanet,
    }

    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public       static          Action                  OnGameOver;
    public       static          Action                  OnIgnition;
    public       static          Action                  OnPlanetHasChanged;
    public       LeaderboardID.ID                        m_leaderboardID;
    public       static          GameState               State;

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    private                       int                     m_previousScore;
    private                       bool                    m_peakAchieved;
    /// <summary>
    /// Static so the flag set by LoadPlanet survives into the scene it loads.
    /// </summary>
    private      static           bool                    m_planetHasChanged;
    public       static          Planet                  CurrentPlanet { get; private set; }

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    public                       EndSituation             EndReason {get; private set; }
    public                       int                      Score { get; private set; }

    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------

    // Initialize level
    public override void Awake()
    {
        base.Awake();
        CurrentPlanet = SaveData.GetCurrentPlanet();
        
    }

    // Initialize level
    private void Start()
    {
        IngameUIManager.Instance.ButtonPlanets.SetPlanet(CurrentPlanet.Origin, ButtonPlanets.Type.ChangePlanetButton);

        if (m_planetHasChanged)
        {
            if (OnPlanetHasChanged != null) { OnPlanetHasChanged(); }
        }

        m_planetHasChanged = false;

        SetState(GameState.WaitingIgnition);
    }

    public static void SetState(GameState state)
    {
        State = state;

        // Only the InCountdown state raises OnIgnition; other states are stored without any event.
        if (State == GameState.InCountdown)
        {
            if (OnIgnition != null) { OnIgnition(); }
        }
    }

    public static void SetPlanet(Planet planet)
    {
        CurrentPlanet = planet;
    }



    private void Update()
    {
        // Running maximum of the scaled height, truncated to int; it never decreases.
        m_previousScore = Mathf.Max(m_previousScore, (int)(Rocket.Instance.transform.position.y * Constants.ScoreModifier));

        if (!m_peakAchieved)
        {
            // The peak is taken once the scaled height falls below the stored maximum: with a best
            // of 1234 (from 1234.7), a height of 1233.9 triggers it and 1234.3 does not.
            // m_peakAchieved limits this block to a single frame.
            if(m_previousScore > Rocket.Instance.transform.position.y * Constants.ScoreModifier)
            {
                m_peakAchieved = true;

                SaveData.SaveBestScore(Score);

                IngameUIManager.Instance.OnPeakAchieved();
                AchievementManager.Instance.OnPeakAchieved();

                // If the score reached the next planet's target on the way up, the rocket is sent
                // on with MoveToMars and the music switches.
                if (IsPlanetReached())
                {
                    Rocket.Instance.MoveToMars();
                    AudioManager.Instance.PlayMarsMusic();
                }

                IngameUIManager.Instance.GameOverPage.SetTopic(Constants.GetSuccessText());

                // Equality counts as a new record: only a stored best strictly above the scaled
                // score keeps the normal-score sound and success text.
                bool hasNoRecord = SaveData.GetBestScore() > Score * CurrentPlanet.ScoreMultiplier;

                if (hasNoRecord)
                {
                    AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.normalScore);
                }
                else
                {
                    EndReason = EndSituation.NewRecord;
                    string text = Rocket.Instance.CurrentItem.NewHighscoreText;
                    IngameUIManager.Instance.GameOverPage.SetTopic(text);
                    AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.newHighscore);

                }

                AudioManager.Instance.StopBeepLoop();
                GameOver(true);
            }
        }

        // Score freezes at the peak, so later drops in height no longer change it.
        if (!m_peakAchieved)
        {
            Score = m_previousScore;
        }
    }

    public void SetEndReason(EndSituation endReason)
    {
        EndReason = endReason;
    }

    public void GameOver(bool success)
    {
        // The leaderboard gets the planet-scaled score, e.g. 2000 × 1.5 = 3000.
        SocialManager.ReportHighscore((int)(Score * CurrentPlanet.ScoreMultiplier), m_leaderboardID);

        UserInput.SetInput(false);

        SharePlatform.Instance.TakeScreenshot(0.5f);

        // A successful run keeps the EndReason and topic set earlier; a failure overrides both
        // with the explosion outcome.
        if (!success)
        {
            EndReason = EndSituation.Explosion;
            SaveData.SaveBestScore(Score);
            string text = Rocket.Instance.CurrentItem.ExplodeText;
            IngameUIManager.Instance.GameOverPage.SetTopic(text);
        }

        if (OnGameOver != null) { OnGameOver(); }
    }

    public static bool IsPlanetEnabled(Planet.Type planet)
    {
        switch (planet)
        {
            case Planet.Type.Earth:
                // Earth is always unlocked.
                return true;
            case Planet.Type.Mars:
                // Mars is open whenever the current planet is not Earth; from Earth it needs at
                // least 9 engines.
                return CurrentPlanet.Origin != Planet.Type.Earth ? true : SaveData.GetEngineCount() >= 9;
            case Planet.Type.Europa:
                return IsPlanetAccessible(Planet.Type.Europa);
        }
        // Types not listed are enabled.
        return true;
    }

    public static bool IsPlanetAccessible(Planet.Type planet)
    {
        return ResourceManager.CurrentPeopleInMars >= Planets.GetPlanet(planet).AccessPeopleCount;
    }

    public bool IsPlanetReached()
    {
        // The target is the next planet in the chain: Mars from Earth, Europa from Mars, and Earth
        // from anywhere else.
        Planet planetToReach = Planets.GetPlanet(Planet.Type.Earth); 

        if (CurrentPlanet.Origin == Planet.Type.Earth)
        {
            planetToReach = Planets.GetPlanet(Planet.Type.Mars); 
        }
        else if (CurrentPlanet.Origin == Planet.Type.Mars)
        {
            planetToReach = Planets.GetPlanet(Planet.Type.Europa);
        }

        float scaleMultiplier = Planets.GetPlanet(CurrentPlanet.Origin).ScoreMultiplier;
        // Score is scaled by the origin planet's multiplier: 2000 × 1.5 = 3000 reaches any target
        // whose ReachScore is 3000 or less.
        return Score * scaleMultiplier >= planetToReach.ReachScore;
    }

    public bool IsPlanetReachedMinus()
    {
        Planet planetToReach = Planets.GetPlanet(Planet.Type.Earth);

        if (CurrentPlanet.Origin == Planet.Type.Earth)
        {
            planetToReach = Planets.GetPlanet(Planet.Type.Mars);
        }
        else if (CurrentPlanet.Origin == Planet.Type.Mars)
        {
            planetToReach = Planets.GetPlanet(Planet.Type.Europa);
        }

        float scaleMultiplier = Planets.GetPlanet(CurrentPlanet.Origin).ScoreMultiplier;
        // Same test with a 500-point margin, so it turns true before IsPlanetReached; a ReachScore
        // of 3000 needs only 2500.
        return Score * scaleMultiplier >= planetToReach.ReachScore - 500;
    }


    public static void LoadPlanet(Planet planet)
    {
        m_planetHasChanged = true;
        SaveData.SaveCurrentPlanet(planet.Origin);
        // CurrentPlanet is also assigned by the callback passed to the scene load.
        SceneHandler.LoadSceneWithLoadingScreen(planet.Scene , () => CurrentPlanet = planet);
    }

}
