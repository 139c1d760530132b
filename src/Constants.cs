/*
 * Central table of game tuning values: item and fuel station prices, Mars launch wait times,
 * scoring and force multipliers, perfect-hit pause and scale steps, ad intervals and success
 * messages. Only GetSuccessText has logic, and it picks one message at random.
 */
using UnityEngine;

public static class Constants 
{
    public const int StartCoinAmount = 0;

    /// <summary>
    /// This table has nineteen entries, the first five of them free. The Mars table has seventeen
    /// entries and the fuel station table nine, so each needs its own bounds.
    /// </summary>
    public static int[] PiecePricesEarth = { 0, 0, 0, 0, 0, 100, 250, 500, 750, 1250,
                                            5000, 10000, 20000, 60000, 120000,
                                            200000, 300000, 500000, 500000 
                                          };

    public static int[] PiecePricesMars  = { 0, 0, 0, 0, 0, 20000, 60000, 120000, 200000, 300000, 
                                            600000, 1200000, 2400000, 6000000, 15000000, 
                                            15000000, 15000000 };

    public static int[] FuelStationPricesMars  = { 1000, 10000, 40000, 120000, 400000, 
                                                200000, 200000, 200000, 200000 };

    /// <summary>
    /// Values are in seconds, going from 4 hours (14400) down to 5 minutes (300).
    /// </summary>
    public static float[] LaunchWaitTimesMars = { 4 * 60 * 60, 2 * 60 * 60, 60 * 60, 30 * 60, 15 * 60, 5 * 60 };

    public const int MarsPeopleRequiredForAccess = 50;
    public const float PersonOnMarsCoinValue     = 0.001f;

    public const float ScoreModifier = 3f;
    public const float ForceModifier = 0.01f;

    public const float PerfectPauseTime1 = 0.5f;
    public const float PerfectPauseTime2 = 0.75f;
    public const float PerfectPauseTime3 = 1f;

    public const float PerfectScale1     = 0.1f;
    public const float PerfectScale2     = 0.07f;
    public const float PerfectScale3     = 0.04f;

    public static string[] SuccessTexts = { "成功", "干得好，朋友", "发射不错", "大成功", "胜利" };

    public const int InterstitialInterval = 3;
    public const int RewardAdInterval = 2;
    public const int KetchappSquareInterval = 1;
    public const int FreeSpinCooldownInSeconds = 60 * 60 * 4;   // 4 hours = 60 sec * 60 min * 4 hours

    public static string GetSuccessText() 
    {
        // Random.Range with int arguments excludes its maximum, so any of the five texts can come
        // back.
        int index = UnityEngine.Random.Range(0, SuccessTexts.Length);
        return SuccessTexts[index];
    }
}
