/*
 * Reads and writes the player's progress under fixed PlayerPrefs keys, and each getter returns a
 * default for a key not yet set, so a fresh install starts with the starting coins, two stages,
 * Earth and zero populations. Booleans go through PlayerPrefsX. The look methods read
 * RocketCustomization.Instance.Items, so they need that list loaded, and ownership is keyed by
 * item name.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress, kept in PlayerPrefs: coins, stages, populations, best score,
/// looks, settings and which tutorials were shown.
/// </summary>
public static class SaveData
{
    /// <summary>
    /// A new player starts with two stages, the fewest Rocket.InitializeEngines can stack.
    /// </summary>
    public const int StartEngineCount = 2;

    // -----------------------------------------------------

    // Coins and stages

    // -----------------------------------------------------

    public static int GetCoinAmount()
    {
        // A missing key yields Constants.StartCoinAmount, so a new player has the starting coins
        // on the first read without any write.
        return PlayerPrefs.GetInt("Coins", Constants.StartCoinAmount);
    }

    public static void SetCoinAmount(int amount)
    {
        PlayerPrefs.SetInt("Coins", amount);
    }

    public static int GetEngineCount()
    {
        // With no saved value the count is StartEngineCount, so a new player owns two stages
        // before anything is saved.
        return PlayerPrefs.GetInt("EngineCount", StartEngineCount);
    }

    public static void SaveEngineCount(int count)
    {
        PlayerPrefs.SetInt("EngineCount", count);
    }

    public static int GetBestScore()
    {
        return PlayerPrefs.GetInt("BestScore", 0);
    }

    /// <summary>
    /// Keeps the higher of the saved and the given score.
    /// </summary>
    public static void SaveBestScore(int score)
    {
        // An equal or lower score leaves the saved best as it is, so a score of 0 never writes.
        if (score > GetBestScore())
        {
            PlayerPrefs.SetInt("BestScore", score);
        }
    }

    public static void AddLaunchTimes(Planet.Type planet)
    {
        // Each planet keeps its own count under a key built from the enum name, such as
        // "LaunchTimesMars", and a missing key counts from 0.
        PlayerPrefs.SetInt("LaunchTimes" + planet, PlayerPrefs.GetInt("LaunchTimes" + planet, 0) + 1);
    }

    // -----------------------------------------------------

    // Planets and populations

    // -----------------------------------------------------

    public static Planet GetCurrentPlanet()
    {
        // The saved value is the Planet.Type number, cast back and used as the index into Planets.
        // Earth is used when nothing is saved.
        return Planets.GetPlanet((Planet.Type)PlayerPrefs.GetInt("CurrentPlanet", (int)Planet.Type.Earth));
    }

    public static void SaveCurrentPlanet(Planet.Type planet)
    {
        // Stores the enum's number, so reordering Planet.Type would change which planet a saved
        // game loads.
        PlayerPrefs.SetInt("CurrentPlanet", (int)planet);
    }

    public static int GetPeopleAmountOnMars()
    {
        return PlayerPrefs.GetInt("PeopleOnMars", 0);
    }

    public static void SetPeopleAmountOnMars(int amount)
    {
        PlayerPrefs.SetInt("PeopleOnMars", amount);
    }

    public static int GetPeopleAmountOnEuropa()
    {
        return PlayerPrefs.GetInt("PeopleOnEuropa", 0);
    }

    public static void SetPeopleAmountOnEuropa(int amount)
    {
        PlayerPrefs.SetInt("PeopleOnEuropa", amount);
    }

    public static bool HasAccessedMarsBefore()
    {
        return PlayerPrefsX.GetBool("AccessedMarsBefore");
    }

    public static void SetAccessedMarsBefore()
    {
        PlayerPrefsX.SetBool("AccessedMarsBefore", true);
    }

    public static bool IsNewRankWaiting()
    {
        return PlayerPrefsX.GetBool("NewRankWaiting");
    }

    public static void SaveNewRank(bool waiting)
    {
        PlayerPrefsX.SetBool("NewRankWaiting", waiting);
    }

    // -----------------------------------------------------

    // Looks

    // -----------------------------------------------------

    /// <summary>
    /// The first item of RocketCustomization is owned from the start.
    /// </summary>
    public static bool OwnsCustomizationItem(CustomizationItem item)
    {
        // The first item needs no saved flag, so it counts as owned on a fresh save.
        return item == RocketCustomization.Instance.Items[0] || PlayerPrefsX.GetBool("Owns" + item.Name);
    }

    public static void SaveCustomizationItem(CustomizationItem item)
    {
        // The key uses the item's Name, so two items with the same name share one ownership flag.
        PlayerPrefsX.SetBool("Owns" + item.Name, true);
    }

    public static bool HasPlayerGotAllCustomizationItems()
    {
        // Stops at the first item not owned, and an empty list counts as all owned.
        foreach (CustomizationItem item in RocketCustomization.Instance.Items)
        {
            if (!OwnsCustomizationItem(item))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The item in use, the first item until another is chosen.
    /// </summary>
    public static CustomizationItem GetLastUsedCustomizationItem()
    {
        // A saved name that matches no item falls through to the first item, and so does having no
        // saved name.
        string name = PlayerPrefs.GetString("LastUsedItem", "");
        foreach (CustomizationItem item in RocketCustomization.Instance.Items)
        {
            if (item.Name == name)
            {
                return item;
            }
        }
        return RocketCustomization.Instance.Items[0];
    }

    public static void SaveLastUsedCustomizationItem(CustomizationItem item)
    {
        PlayerPrefs.SetString("LastUsedItem", item.Name);
    }

    // -----------------------------------------------------

    // Settings, purchases and tutorials

    // -----------------------------------------------------

    public static bool AudioEnabled()
    {
        // Audio is the one flag here read with an explicit default of true.
        return PlayerPrefsX.GetBool("AudioEnabled", true);
    }

    public static void SetAudio(bool enabled)
    {
        PlayerPrefsX.SetBool("AudioEnabled", enabled);
    }

    public static bool OwnsNoAds()
    {
        return PlayerPrefsX.GetBool("NoAds");
    }

    public static void SaveNoAds()
    {
        PlayerPrefsX.SetBool("NoAds", true);
    }

    public static bool IsFirstLaunchTime()
    {
        // Inverted: this is true until SetFirstLaunch stores the flag.
        return !PlayerPrefsX.GetBool("Launched");
    }

    public static void SetFirstLaunch()
    {
        PlayerPrefsX.SetBool("Launched", true);
    }

    public static void SetTutorialShown(TutorialViewer.Tutorial tutorial)
    {
        // Each tutorial gets its own key from its enum name, and the three readers below rebuild
        // that key to check HowToPlay, MarsUnlock and AccessMars.
        PlayerPrefsX.SetBool("TutorialShown" + tutorial, true);
    }

    public static bool HasTutorialBeenShown()
    {
        return PlayerPrefsX.GetBool("TutorialShown" + TutorialViewer.Tutorial.HowToPlay);
    }

    public static bool HasMarsColonizationTutorialBeenShown()
    {
        return PlayerPrefsX.GetBool("TutorialShown" + TutorialViewer.Tutorial.MarsUnlock);
    }

    /// <summary>
    /// The add-people hint stops once the AccessMars tutorial, which tells how passengers open
    /// Mars, has been shown.
    /// </summary>
    public static bool HasAddPeopleTutorialBeenShown()
    {
        return PlayerPrefsX.GetBool("TutorialShown" + TutorialViewer.Tutorial.AccessMars);
    }
}
