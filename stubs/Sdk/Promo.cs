// Stand-in for the promo square SDK, which is not rebuilt (the host reports the square shown and
// removed), and for the outside PlayerPrefsX helper.
public static class KetchappPromo
{
    public static void ShowKetchappSquare(float x, float y) { UnityEngine.Player.Report("promo square shown at " + x + "," + y); }

    public static void RemoveKetchappSquare() { UnityEngine.Player.Report("promo square removed"); }
}

/// <summary>
/// Stand-in for the outside PlayerPrefsX helper: booleans kept as 0 or 1 in PlayerPrefs.
/// </summary>
public static class PlayerPrefsX
{
    public static bool GetBool(string key, bool defaultValue = false) { return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }

    public static void SetBool(string key, bool value) { UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0); }
}
