using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes, directly or behind a loading screen made from the scene's prefab.
/// </summary>
public class SceneHandler : SingletonBehaviour<SceneHandler>
{
    public LoadingScreen m_loadingScreenPrefab;

    public static void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public static void RestartLevel()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void LoadSceneWithLoadingScreen(string scene, Action actionOnSceneChange)
    {
        LoadingScreen loadingScreen = Instantiate(Instance.m_loadingScreenPrefab);
        loadingScreen.StartLoad(scene, actionOnSceneChange);
    }
}
