using System;
using UnityEngine;

/// <summary>
/// Coins, prices and people: the passengers of the next launch and the populations of Mars and
/// Europa. Coins and populations are saved through SaveData; the passengers last until the scene
/// after their launch.
/// </summary>
public class ResourceManager : SingletonBehaviour<ResourceManager>
{
    public enum AddStyle
    {
        SaveNoAnimation,
        JustAnimate,
    }

    public const int CustomizationItemCost = 500;
    public const int CurrentPeoplePrice = 10;

    public static Action<int> OnCoinAmountChanged;
    public static Action OnPeopleAmountChangedInRocket;
    public static Action<int> OnPeopleAmountChangedOnMars;
    public static Action<int> OnPeopleAmountChangedOnEuropa;

    public static int CurrentPeopleInRocket { get; private set; }

    /// <summary>
    /// Static so the launch outlives the scene: the passengers leave the rocket when the next
    /// scene starts.
    /// </summary>
    static bool m_peopleLaunched;

    public static int CurrentCoinAmount { get { return SaveData.GetCoinAmount(); } }
    public static int CurrentPeopleInMars { get { return SaveData.GetPeopleAmountOnMars(); } }
    public static int CurrentPeopleInEuropa { get { return SaveData.GetPeopleAmountOnEuropa(); } }

    public override void Awake()
    {
        base.Awake();

        if (m_peopleLaunched)
        {
            m_peopleLaunched = false;
            CurrentPeopleInRocket = 0;
        }
    }

    public void OnCountdown()
    {
        m_peopleLaunched = true;
    }

    // -----------------------------------------------------

    // Coins

    // -----------------------------------------------------

    public static void AddCoins(int amount)
    {
        SaveData.SetCoinAmount(CurrentCoinAmount + amount);

        if (OnCoinAmountChanged != null) { OnCoinAmountChanged(amount); }
    }

    public static void DeductCoins(int amount)
    {
        SaveData.SetCoinAmount(CurrentCoinAmount - amount);

        if (OnCoinAmountChanged != null) { OnCoinAmountChanged(-amount); }
    }

    public static bool HasEnoughCoins(int price)
    {
        return CurrentCoinAmount >= price;
    }

    /// <summary>
    /// The current planet's price of the piece after the ones owned; past the table's end the last
    /// price holds.
    /// </summary>
    public static int GetNextPiecePrice()
    {
        int[] prices = GameManager.CurrentPlanet.Origin == Planet.Type.Earth ? Constants.PiecePricesEarth : Constants.PiecePricesMars;
        return prices[Mathf.Clamp(SaveData.GetEngineCount(), 0, prices.Length - 1)];
    }

    /// <summary>
    /// A rewarded video pays the next piece, or a look while pieces are free.
    /// </summary>
    public static int GetAdRewardCoinAmount()
    {
        return Mathf.Max(GetNextPiecePrice(), CustomizationItemCost);
    }

    /// <summary>
    /// What the population earned at the current rank's rate while the app was away.
    /// </summary>
    public static int GetOfflineCoins()
    {
        return Mathf.FloorToInt(Ranks.GetCurrentRank().CoinsPerSecond * TimeManager.Instance.SecondsSinceSuspend);
    }

    // -----------------------------------------------------

    // People

    // -----------------------------------------------------

    /// <summary>
    /// Boards passengers for the next launch; each walks over a bridge of the tower. playAudio
    /// plays the first-boarding sound; buyers that play their own pass false.
    /// </summary>
    public static void AddPeopleToRocket(int count, bool playAudio = true)
    {
        CurrentPeopleInRocket += count;

        for (int i = 0; i < count; i++)
        {
            RocketTower.Instance.SpawnPeople();
        }

        if (playAudio && count > 0)
        {
            AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.spawnFirstPeople);
        }

        if (OnPeopleAmountChangedInRocket != null) { OnPeopleAmountChangedInRocket(); }
    }

    public static void AddPeopleOnMars(int count, AddStyle style)
    {
        if (style == AddStyle.JustAnimate)
        {
            if (OnPeopleAmountChangedOnMars != null) { OnPeopleAmountChangedOnMars(count); }
            return;
        }

        SavePeople(() => SaveData.SetPeopleAmountOnMars(CurrentPeopleInMars + count));
    }

    public static void AddPeopleOnEuropa(int count, AddStyle style)
    {
        if (style == AddStyle.JustAnimate)
        {
            if (OnPeopleAmountChangedOnEuropa != null) { OnPeopleAmountChangedOnEuropa(count); }
            return;
        }

        SavePeople(() => SaveData.SetPeopleAmountOnEuropa(CurrentPeopleInEuropa + count));
    }

    /// <summary>
    /// A save that lifts the rank leaves the rank-up notice waiting for the next menu.
    /// </summary>
    static void SavePeople(Action save)
    {
        int rankBefore = Ranks.GetCurrentRank().Index;
        save();

        if (Ranks.GetCurrentRank().Index > rankBefore)
        {
            SaveData.SaveNewRank(true);
        }
    }
}
