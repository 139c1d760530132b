using UnityEngine;

/// <summary>
/// The start scene's first step, once per launch: starts the ads and the free-spin timer, then
/// loads the saved planet's scene.
/// </summary>
public class Initializer : MonoBehaviour
{
    /// <summary>
    /// Set at launch; the first planet scene shows the welcome page and clears it.
    /// </summary>
    public static bool GameLaunched;

    void Start()
    {
        AdManager.InitializeHeyZap();
        AdManager.FetchVideo();
        AdManager.FetchRewardedVideo();

        SpinnerTimer.InitializeTime();

        GameLaunched = true;
        SceneHandler.LoadScene(SaveData.GetCurrentPlanet().Scene);
    }
}
