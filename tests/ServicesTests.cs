/*
 * Drives whole game sessions through GameRun scripts of clicks, keys, waits and holds, then checks
 * the returned log lines, on-screen texts, saved prefs and static game state for ads, purchases,
 * sharing, sound, quitting, score reporting, external links and editor shortcuts. Every test opens
 * its GameRun in a using block, and several set static flags such as FailNext, SignInAccepted,
 * PayNextPurchase, InstalledPackages or ErrorCount before acting. The Crash helper is the common
 * way to reach the game-over page.
 */
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Ads, purchase, sharing, settings, quit, social and shortcuts, through the stand-ins.</summary>
public class ServicesTests
{
    /// <summary>A flight whose first stage burns out, ending on the game-over page.</summary>
    static System.Collections.Generic.List<string> Crash(GameRun game)
    {
        // Ignition with no further input, then nine seconds of waiting; the returned lines are the
        // log of both commands, which callers search or append to their own list.
        return game.Do("click StartIgnition", "wait 9");
    }

    [Fact]
    public void TheRewardedVideoOfferPaysOnEveryThirdGameOver()
    {
        using (GameRun game = new GameRun())
        {
            // Two crash-and-restart rounds with no rewarded-video button on either game-over page,
            // so the third crash below is the first to offer it.
            for (int i = 0; i < 2; i++)
            {
                Crash(game);
                Assert.Null(Program.Find("RewardedVideo"));
                game.Do("click Restart", "wait 0.1");
            }
            Crash(game);
            var lines = game.Do("click RewardedVideo");
            Assert.Contains("ad shown: rewarded video", lines);
            Assert.Contains("AdResult: 500 金币到账", game.Screen());
            // Equality with the reward amount holds only if the session starts at zero coins; the
            // later check fixes that amount at 500.
            Assert.Equal(ResourceManager.GetAdRewardCoinAmount(), SaveData.GetCoinAmount());
            Assert.False(AudioManager.Instance.m_sfxSource.mute);
            Assert.True(HZIncentivizedAd.IsAvailable());

            // Arms the next ad to fail: the failure text appears, a second click shows no ad, and
            // the coin total stays at 500, so a failed ad pays nothing.
            HZIncentivizedAd.FailNext = true;
            game.Do("click RewardedVideo");
            Assert.Contains("AdResult: 等等再试一次", game.Screen());
            Assert.DoesNotContain("ad shown: rewarded video", game.Do("click RewardedVideo"));
            Assert.Contains("AdResult: 等等再试一次", game.Screen());
            Assert.Equal(500, SaveData.GetCoinAmount());
            game.Do("click CloseAdResult");
            Assert.DoesNotContain(game.Screen(), l => l.StartsWith("AdResult"));
        }
    }

    /// <summary>
    /// Ad counts depend only on whether prefs is empty, while platform and screen width decide the
    /// promo squares: iPhone at 1080 expects two, iPhone at 640 and Android at 1080 expect none.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, "", 1080, 2)]
    [InlineData(RuntimePlatform.IPhonePlayer, "", 640, 0)]
    [InlineData(RuntimePlatform.Android, "", 1080, 0)]
    [InlineData(RuntimePlatform.IPhonePlayer, "NoAds 1", 1080, 0)]
    public void AdsShowAroundTheFlightUnlessNoAdsIsOwned(RuntimePlatform platform, string prefs, int width, int squares)
    {
        using (GameRun game = new GameRun(prefs, platform))
        {
            UnityEngine.Screen.width = width;
            var lines = game.Do();
            // Four crash-and-restart cycles, during which an ad-enabled run shows four bottom
            // banners but just one interstitial.
            for (int i = 0; i < 4; i++)
            {
                lines.AddRange(Crash(game));
                lines.AddRange(game.Do("click Restart", "wait 0.1"));
            }
            bool ads = prefs == "";
            Assert.Equal(ads ? 4 : 0, lines.Count(l => l == "ad shown: banner at bottom"));
            Assert.Equal(ads ? 1 : 0, lines.Count(l => l == "ad shown: interstitial"));
            Assert.Equal(squares, lines.Count(l => l.StartsWith("promo square shown")));
        }
    }

    [Fact]
    public void NoAdsPurchaseAnswersUnpaidUnlessTheTestPays()
    {
        using (GameRun game = new GameRun())
        {
            // With no payment armed, buying reports unpaid and restoring finds nothing, leaving
            // NoAds unowned.
            var lines = game.Do("click Settings", "click NoAds", "click RestorePurchases");
            Assert.Contains("purchase: " + IAPManager.noAdsKey + " failed, unpaid", lines);
            Assert.Contains("purchase: restore found nothing", lines);
            Assert.False(SaveData.OwnsNoAds());

            // Pays only the next purchase; after it the banner is removed and starting a flight
            // logs no ad at all.
            UnityPurchasing.PayNextPurchase();
            lines = game.Do("click NoAds");
            Assert.Contains("ad: banner removed", lines);
            Assert.True(SaveData.OwnsNoAds());
            Assert.DoesNotContain(game.Do("click CloseSettings", "click StartIgnition"), l => l.StartsWith("ad shown"));
        }
    }

    [Fact]
    public void ShareWritesTheScreenshotAndOpensTheShareSheet()
    {
        using (GameRun game = new GameRun())
        {
            Crash(game);
            // Single also asserts that exactly one share-sheet line was logged.
            string sheet = game.Do("click Share").Single(l => l.StartsWith("share sheet: "));
            // Sampling 500 calls gathers the distinct explosion texts, each with " #" appended, so
            // the sheet's text extra can match whichever one was chosen.
            var explosionTexts = Enumerable.Range(0, 500).Select(i => SharePlatform.Instance.RandomExplosionText() + " #").Distinct();
            string png = Path.Combine(game.Data, "rocket-screenshot.png");
            // Only the first four bytes of the screenshot written under game.Data are compared.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
            Assert.Contains(explosionTexts, t => sheet.Contains("android.intent.extra.TEXT=" + t));
            Assert.Contains("https://play.google.com/store/apps/details?id=", sheet);
            Assert.Contains("android.intent.extra.STREAM=file:///" + png, sheet);
        }
    }

    [Fact]
    public void ShareAfterAPlanetLandingTakesAFreshScreenshot()
    {
        using (GameRun game = new GameRun("EngineCount 9"))
        {
            // Nine engines and Fly(9, 30) end in a planet landing, asserted on the next line.
            game.Fly(9, 30);
            Assert.Equal(GameManager.EndSituation.LandedOnPlanet, GameManager.Instance.EndReason);
            bool cameraOn = false;
            game.Do("click Share");
            // The screenshot camera is polled every 0.02 seconds over fifteen steps because it may
            // be active only briefly; the OR keeps cameraOn true once it has been seen.
            for (int i = 0; i < 15; i++)
            {
                cameraOn |= SharePlatform.Instance.m_screenshotCamera.gameObject.activeSelf;
                game.Do("wait 0.02");
            }
            Assert.True(cameraOn);
            Assert.Single(game.Lines, l => l.StartsWith("share sheet: "));
        }
    }

    [Fact]
    public void SoundTurnsOffAndOnAndIsSaved()
    {
        using (GameRun game = new GameRun())
        {
            // Turning sound off saves AudioEnabled as "0" and silences the following countdown and
            // flight.
            game.Do("click Settings", "click Sound");
            Assert.Contains("SoundOff: SOUND OFF", game.Screen());
            Assert.Equal("0", game.Pref("AudioEnabled"));
            Assert.DoesNotContain(game.Do("click CloseSettings", "click StartIgnition", "wait 3"), l => l.StartsWith("sound: "));
        }
        // A new session starting from the saved "0" must stay silent through a full nine-stage
        // flight.
        using (GameRun game = new GameRun("AudioEnabled 0\nEngineCount 9"))
        {
            // Nine perfect stages reach Mars, whose music loops on a source of its own.
            Assert.DoesNotContain(game.Fly(9, 30), l => l.StartsWith("sound: "));
        }
        // Starting silent, one toggle turns sound back on and the ignition countdown is heard
        // again.
        using (GameRun game = new GameRun("AudioEnabled 0"))
        {
            game.Do("click Settings", "click Sound");
            Assert.Contains("SoundOn: SOUND ON", game.Screen());
            Assert.Contains("sound: countDown03", game.Do("click CloseSettings", "click StartIgnition"));
        }
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("click Exit")]
    public void EscapeInTheMenuAsksThenQuits(string confirm)
    {
        using (GameRun game = new GameRun())
        {
            // Escape on the menu only asks; the quit happens on the confirming Escape or Exit
            // click, which logs quit and sets QuitRequested.
            game.Do("key Escape");
            Assert.Contains("QuitText: QUIT THE GAME?", game.Screen());
            Assert.Contains("quit", game.Do(confirm));
            Assert.True(Player.QuitRequested);
        }
    }

    [Fact]
    public void ScoresAndAchievementsAreReportedOnlyWhenSignedIn()
    {
        using (GameRun game = new GameRun())
        {
            // Sign-in is accepted before the flight, so the score goes to the Earth board and four
            // achievements are reported.
            Social.SignInAccepted = true;
            Social.localUser.Authenticate(ok => { });
            var lines = game.Fly(2, 40);
            Assert.Contains("score reported: " + GameManager.Instance.Score + " to Earth", lines);
            Assert.Contains("Leaderboard: LEADERBOARD", game.Screen());
            foreach (string id in new[] { AchievementManager.Liftoff, AchievementManager.PerfectStage, AchievementManager.ReachedPeak, AchievementManager.SoftLanding })
            {
                Assert.Contains("achievement reported: " + id, lines);
            }
        }
        using (GameRun game = new GameRun())
        {
            // Without sign-in nothing is reported and no leaderboard button shows; accepting
            // sign-in and reporting directly afterwards makes it appear.
            var lines = Crash(game);
            Assert.DoesNotContain(lines, l => l.StartsWith("score reported") || l.StartsWith("achievement reported"));
            Assert.DoesNotContain("Leaderboard: LEADERBOARD", game.Screen());
            Social.SignInAccepted = true;
            SocialManager.ReportHighscore(GameManager.Instance.Score, LeaderboardID.ID.Earth);
            Assert.Contains("Leaderboard: LEADERBOARD", game.Screen());
        }
    }

    [Theory]
    [InlineData(true, "url: fb://profile/100000000000001")]
    [InlineData(false, "url: https://www.facebook.com/100000000000001")]
    public void FacebookOpensTheAppWhenInstalledElseTheWeb(bool installed, string url)
    {
        using (GameRun game = new GameRun())
        {
            // Registering this package name makes the app count as installed, choosing its URL
            // scheme over the web address.
            if (installed) AndroidJavaObject.InstalledPackages.Add("com.facebook.katana");
            Crash(game);
            Assert.Contains(url, game.Do("click Facebook"));
        }
    }

    [Fact]
    public void AButtonWhoseHandlerThrowsIsLoggedAndTheGameGoesOn()
    {
        // On iPhone the link handler throws; the error is counted once, then reset because
        // ErrorCount is static, and Restart still loads the scene.
        using (GameRun game = new GameRun("", RuntimePlatform.IPhonePlayer))
        {
            Crash(game);
            game.Do("click Facebook");
            Assert.Equal(1, Player.ErrorCount);
            Player.ErrorCount = 0;
            Assert.Contains("scene loaded: Earth", game.Do("click Restart"));
        }
    }

    [Fact]
    public void EditorShortcutsWorkOnlyInTheWindowsEditor()
    {
        // In the Windows editor, M sets coins to 42, holding T leaves timeScale at 1 both before
        // and during the countdown, R reloads the scene and D deletes the Coins pref.
        using (GameRun game = new GameRun("Coins 5", RuntimePlatform.WindowsEditor))
        {
            game.Do("key M");
            Assert.Equal(42, SaveData.GetCoinAmount());
            game.Do("hold T 1");
            Assert.Equal(1f, Time.timeScale);
            game.Do("click StartIgnition");
            var held = game.Do("hold T 1");
            // While T is held after ignition, the countdown sounds 02 and 01 play in that order.
            Assert.Equal(new[] { "sound: countDown02", "sound: countDown01" }, held.Where(l => l.StartsWith("sound: countDown")));
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("scene loaded: Earth", game.Do("key R"));
            game.Do("key D");
            Assert.Null(game.Pref("Coins"));
        }
        // On the default platform the same keys do nothing: no reload, and Coins stays "5".
        using (GameRun game = new GameRun("Coins 5"))
        {
            Assert.DoesNotContain("scene loaded: Earth", game.Do("key M", "key D", "key R"));
            Assert.Equal("5", game.Pref("Coins"));
        }
    }
}
