/*
 * Implements the end-of-run page. OnRocketExplosion and OnPeakAchieved both start EndSequence,
 * which hides the topic, sets the reward and retry buttons to zero scale, and waits a second. It
 * then opens the page with input enabled, shows ads unless no-ads is owned, and restores the topic
 * a second later. While enabled, the page listens to rewarded-ad results and to sign-in changes,
 * and each of those handlers acts only in the GameOver state. It also opens a profile in the
 * installed app or the browser, and restarts the level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class GameOverPage : UIPage 
{
    public Text                     m_topic;

    public Transform                m_retryButton;
    public GameObject               m_rewardButton;
    public Text                     m_rewardText;

    public RectTransform            m_squarePos;

    public GameObject               m_adResultContent;
    public Text                     m_adResultText;

    public GameObject[]             m_socialButtons;


    void OnEnable()
    {
        AdManager.OnRewardedAdSuccess += OnRewardedVideoSuccess;
        AdManager.OnRewardedAdFailed += OnRewardedVideoFailed;


        SocialManager.OnSignOut += OnSignOut;
        SocialManager.OnSignIn += OnSignIn;

        // FindChild looks up this path under the page; if the bottom buttons exist, they are
        // hidden each time the page is enabled.
        Transform bottomButons = transform.FindChild("Content/AnimParent/BottomButtons");

        if (bottomButons)
        {
            bottomButons.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        AdManager.OnRewardedAdSuccess -= OnRewardedVideoSuccess;
        AdManager.OnRewardedAdFailed -= OnRewardedVideoFailed;

        SocialManager.OnSignOut -= OnSignOut;
        SocialManager.OnSignIn -= OnSignIn;
    }

    public void SetTopic(string text)
    {
        m_topic.text = text;
    }

    public void OnRocketExplosion()
    {
        StartCoroutine(EndSequence());
    }

    public void OnPeakAchieved()
    {
        StartCoroutine(EndSequence());
    }

    IEnumerator EndSequence()
    {
        m_topic.gameObject.SetActive(false);

        m_rewardText.text = ResourceManager.GetAdRewardCoinAmount().ToString();

        if (!AdManager.ShouldShowRewardedVideoOption())
        {
            m_rewardButton.SetActive(false);
        }

        // Zero x and y scale makes both buttons invisible when the page opens.
        m_rewardButton.transform.localScale = new Vector3(0, 0, 1);
        m_retryButton.localScale = new Vector3(0, 0, 1);


        yield return new WaitForSeconds(1);

        // The sign-out event only reports changes, so a user who is not signed in is handled here
        // by calling the same handler, which hides the social buttons when the state is GameOver.
        if (!Social.localUser.authenticated)
        {
            OnSignOut();
        }

        Open();
        UserInput.SetInput(true);

        if (!SaveData.OwnsNoAds())
        {
            AdManager.ShowKetchappSquare();
            AdManager.ShowInterstitial();
        }

        yield return new WaitForSeconds(1);

        m_topic.gameObject.SetActive(true);
    }
    
    void OnSignIn()
    {
        //the player signed in out of the GameOverPage
        //game must've ended already
        if (GameManager.State != GameState.GameOver)
        {
            return;
        }

        for (int i = 0; i < m_socialButtons.Length; i++)
        {
            m_socialButtons[i].SetActive(true);
        }
    }

    void OnSignOut()
    {
        //the player signed out out of the GameOverPage
        //game must've ended already
        if (GameManager.State != GameState.GameOver)
        {
            return;
        }

       for (int i = 0; i < m_socialButtons.Length; i++)
       {
           m_socialButtons[i].SetActive(false);
       }
    }

    public void ShowRewardedVideo()
    {
        // Audio is turned off before the video starts; both result handlers turn it back on, but
        // only if the saved audio setting allows it.
        AudioManager.SetAudioState(false, false);
        AdManager.ShowRewardedVideo();
    }

    void OnRewardedVideoSuccess()
    {
        // Results that arrive in any other state are ignored, including the coin credit.
        if (GameManager.State != GameState.GameOver)
        {
            return;
        }

        if (SaveData.AudioEnabled())
        {
            AudioManager.SetAudioState(true, false);
        }

        m_adResultContent.SetActive(true);
        // The credited amount is the same amount shown on the reward button, and another rewarded
        // video is fetched afterwards for the next offer.
        m_adResultText.text = ResourceManager.GetAdRewardCoinAmount().ToString() + " 金币到账";
        ResourceManager.AddCoins(ResourceManager.GetAdRewardCoinAmount());

        AdManager.FetchRewardedVideo();
    }

    void OnRewardedVideoFailed()
    {
        if (GameManager.State != GameState.GameOver)
        {
            return;
        }

        if (SaveData.AudioEnabled())
        {
            AudioManager.SetAudioState(true, false);
        }

        m_adResultContent.SetActive(true);
        m_adResultText.text = "等等再试一次";
    }

    public void CloseAdResult()
    {
        m_adResultContent.SetActive(false);
    }


    public void OpenFacebook()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OpenFacebookIOS();
        }
        else
        {
            OpenFacebookAndroid();
        }
    }

    void OpenFacebookIOS()
    {
        // The check returns an int, where 1 means the app is installed.
        bool fbInstalled = CheckInstalledApps.FBAppInstalled() == 1;

        if (fbInstalled){
            Application.OpenURL("fb://profile/100000000000001");
        }
        else{
            Application.OpenURL("https://www.facebook.com/100000000000001");
        }
    }

    void OpenFacebookAndroid()
    {
        // As on iOS: the app when its package is installed, otherwise the web page.
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://profile/100000000000001");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/100000000000001");
        }
    }

    /// <summary>
    /// Walks the current activity's installed-package list through the Android PackageManager; it
    /// returns true at the first packageName whose CompareTo result is 0, and false after checking
    /// them all.
    /// </summary>
    bool checkPackageAppIsPresent(string package) {

        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appsList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        
        int size = appsList.Call<int>("size");
        for ( int i = 0; i < size; i++ ) {
            AndroidJavaObject appInfo = appsList.Call<AndroidJavaObject>("get", i);
            string appName = appInfo.Get<string>("packageName");
            if( appName.CompareTo(package) == 0){
                return true;
            }
        }
        return false;
    }

    public void Restart()
    {
        // The promo square is removed before the scene reloads.
        KetchappPromo.RemoveKetchappSquare();
        SceneHandler.RestartLevel();
    }
}
