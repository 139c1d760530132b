/*
 * Checks the menu's purchases, looks, gacha, planets, ranks, away earnings, spinner and tutorials
 * by clicking, holding and waiting through GameRun, starting from prefs a returning player could
 * have saved. The prefs string fixes coins, stages and population before launch, so each expected
 * number follows from those starting values. Unless seenTutorials is false, GameRun's constructor
 * also marks the first two tutorials as already seen.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's jobs, typed into the start as a player would, on saved progress.</summary>
public class MenuTests
{
    [Fact]
    public void AddPieceBuysAStageAndRebuildsTheRocket()
    {
        using (GameRun game = new GameRun("EngineCount 5\nCoins 150"))
        {
            // With 150 coins and a price of 100 at five stages, the purchase leaves 50 coins and a
            // sixth stage. The rocket is rebuilt with six engines, and the tower's scale of 3 is
            // checked to three decimals.
            var lines = game.Do("click AddPiece");
            Assert.Equal(50, SaveData.GetCoinAmount());
            Assert.Equal(6, SaveData.GetEngineCount());
            Assert.Equal(6, Rocket.Instance.Engines.Count);
            Assert.Equal(3f, RocketTower.Instance.transform.localScale.x, 3);
            Assert.True(ExplosionFlash.Instance.m_image.gameObject.activeSelf);
            Assert.Contains("sound: rocketConstruct", lines);
            var screen = game.Screen();
            Assert.Contains("StageCount: 你有 6 节", screen);
            // After the purchase, the next price rises from 100 to 250.
            Assert.Contains("NextPiecePrice: 250", screen);
            Assert.Null(Program.Find("AddPiece"));
        }
    }

    [Fact]
    public void AddPieceWithoutTheCoinsBuysNothing()
    {
        using (GameRun game = new GameRun("EngineCount 5\nCoins 50"))
        {
            // Fifty coins fall short of the 100 price, so the price text is already in its
            // disabled colour. Calling AddPiece directly on the component then changes neither
            // coins nor stages.
            ButtonAddPiece button = IngameUIManager.Instance.MainPage.m_addPieceButton.GetComponent<ButtonAddPiece>();
            Assert.Equal(button.m_textDisabledColor, button.m_priceText.color);
            button.AddPiece();
            Assert.Equal(50, SaveData.GetCoinAmount());
            Assert.Equal(5, SaveData.GetEngineCount());
            Assert.Contains("NextPiecePrice: 100", game.Screen());
        }
    }

    [Fact]
    public void TheLastFreeSlotHidesAddPiece()
    {
        // Eighteen stages and ample coins: one purchase reaches 19 engines and hides the button,
        // so 19 is the last slot.
        using (GameRun game = new GameRun("EngineCount 18\nCoins 600000"))
        {
            game.Do("click AddPiece");
            Assert.Equal(19, Rocket.Instance.Engines.Count);
            Assert.False(IngameUIManager.Instance.MainPage.m_addPieceButton.activeSelf);
        }
    }

    [Fact]
    public void HoldingAddPeopleBoardsPassengersFasterOverTheBridges()
    {
        using (GameRun game = new GameRun("EngineCount 9\nCoins 1000"))
        {
            // Passengers are counted after half a second of holding, and again for the extra ones
            // boarded over a further two seconds.
            game.Do("hold AddPeople 0.5");
            int shortHold = ResourceManager.CurrentPeopleInRocket;
            var lines = game.Do("hold AddPeople 2");
            int longHold = ResourceManager.CurrentPeopleInRocket - shortHold;
            // Holding four times as long must board more than four times as many, so boarding
            // speeds up while held. For example, 3 in the first half second would need more than
            // 12 in the next two seconds.
            Assert.True(longHold > 4 * shortHold, shortHold + " then " + longHold);
            // Each passenger costs 10 coins, so 30 aboard leaves 1000 - 300 = 700.
            Assert.Equal(1000 - 10 * ResourceManager.CurrentPeopleInRocket, SaveData.GetCoinAmount());
            Assert.Contains("Passengers: " + ResourceManager.CurrentPeopleInRocket, game.Screen());
            // Walker clones animate on the bridges, and the peopleGoRocket sound follows within
            // three seconds.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Bridge>().SelectMany(b => b.GetComponentsInChildren<Animation>()), a => a.name == "Walker(Clone)");
            lines.AddRange(game.Do("wait 3"));
            Assert.Contains("sound: peopleGoRocket", lines);
        }
    }

    [Fact]
    public void AddPeopleWithoutTheCoinsShowsNotActive()
    {
        using (GameRun game = new GameRun("EngineCount 9\nCoins 5"))
        {
            // Five coins are below the 10 coin price of one passenger, so the click boards no one.
            game.Do("click AddPeople");
            Assert.Equal(0, ResourceManager.CurrentPeopleInRocket);
            Assert.Contains("AddPeopleState: NOT ENOUGH COINS", game.Screen());
        }
    }

    [Fact]
    public void AnOwnedLookIsPutOnTheRocketAndALockedOneIsIgnored()
    {
        using (GameRun game = new GameRun("OwnsGold 1"))
        {
            game.Do("click Customization");
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<CustomizationButton>().Length);
            // Only the default look and Gold are owned, so two of the four buttons read LOCKED.
            Assert.Equal(2, game.Screen().Count(l => l == "Locked: LOCKED"));
            game.Do("click Gold");
            // Items[1] is Gold. Choosing it saves Gold as the last used look, colours the first
            // engine and puts Gold's model on the top.
            CustomizationItem gold = RocketCustomization.Instance.Items[1];
            Assert.Same(gold, SaveData.GetLastUsedCustomizationItem());
            Assert.Equal(gold.EngineColors[0], Rocket.Instance.Engines[0].m_scaleRenderer.material.color);
            Assert.Equal("GoldTop(Clone)", Rocket.Instance.EngineTop.m_topModel.name);
            // Only Gold's button shows the selected highlight.
            Assert.Equal(new[] { "Gold" }, UnityEngine.Object.FindObjectsOfType<CustomizationButton>().Where(b => b.m_selectedHighlighter.activeSelf).Select(b => b.Item.Name));
            // Neon is locked, so clicking it leaves Gold as the saved look.
            game.Do("click Neon");
            Assert.Same(gold, SaveData.GetLastUsedCustomizationItem());
            game.Do("click CloseCustomization");
            // After the page closes, Gold's sprite stays on the capsule icon.
            Assert.Equal(gold.Sprite, IngameUIManager.Instance.MainPage.m_capsuleIcon.sprite);
        }
    }

    [Fact]
    public void BuyGachaDrawsALockedLookAndPutsItOn()
    {
        // Six hundred coins cover one draw.
        using (GameRun game = new GameRun("Coins 600"))
        {
            game.Do("click Customization");
            for (int i = 0; i < 3; i++)
            {
                // Closed while it still appears: the camera stays on once closed.
                game.Do("click Gacha", "click CloseGacha", "wait 1");
                Assert.True(IngameUIManager.Instance.GachaPage.m_camera.activeSelf);
            }
            // Opened a fourth time, the page gets half a second to appear before its texts are
            // counted.
            game.Do("click Gacha", "wait 0.5");
            // One text scrolls with one copy of it, however often the page was opened.
            Assert.Equal(2, game.Screen().Count(l => l.StartsWith("GachaLine")));
            var lines = game.Do("click BuyGacha");
            // A draw costs 500, so 600 - 500 leaves 100.
            Assert.Equal(100, SaveData.GetCoinAmount());
            // Single finds the one look beyond the default that is now owned, and it throws if the
            // draw left none or several.
            CustomizationItem prize = RocketCustomization.Instance.Items.Skip(1).Single(SaveData.OwnsCustomizationItem);
            Assert.True(IngameUIManager.Instance.GachaPage.m_prizeAnimator.isPlaying);
            // Seven seconds let the prize animation finish, after which the drawn look is saved
            // and put on the rocket.
            lines.AddRange(game.Do("wait 7"));
            Assert.Contains("sound: rocketConstruct", lines);
            Assert.Same(prize, SaveData.GetLastUsedCustomizationItem());
            Assert.Same(prize, Rocket.Instance.CurrentItem);
        }
    }

    /// <summary>
    /// In the first case, 100 coins are below the 500 price. In the second, Gold, Neon and Retro
    /// are all owned, so nothing is left to draw even though the coins are enough.
    /// </summary>
    [Theory]
    [InlineData("Coins 100", "BuyGachaNotAvailable: NOT ENOUGH COINS")]
    [InlineData("Coins 600\nOwnsGold 1\nOwnsNeon 1\nOwnsRetro 1", "BuyGachaAllOut: ALL LOOKS OWNED")]
    public void BuyGachaShowsWhyItCannotBuy(string prefs, string shown)
    {
        using (GameRun game = new GameRun(prefs))
        {
            game.Do("click Customization", "click Gacha", "wait 0.5", "click BuyGacha");
            Assert.Contains(shown, game.Screen());
            // No coins are spent in either case.
            Assert.Equal(prefs.Contains("Coins 100") ? 100 : 600, SaveData.GetCoinAmount());
        }
    }

    [Fact]
    public void ChangePlanetNeedsFiftyOnMarsThenFliesBetweenPlanets()
    {
        using (GameRun game = new GameRun("EngineCount 9\nPeopleOnMars 49"))
        {
            // Forty-nine on Mars is one short, so ChangePlanet shows the tutorial text instead of
            // travelling.
            game.Do("click ChangePlanet", "wait 0.1");
            Assert.Contains("TutorialText: BRING 50 PEOPLE TO MARS TO FLY THERE", game.Screen());
        }
        using (GameRun game = new GameRun("EngineCount 9\nPeopleOnMars 50"))
        {
            // At 50 people, the loading screen appears at once and the Mars scene loads within two
            // seconds.
            game.Do("click ChangePlanet");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingScreen>());
            Assert.Contains("scene loaded: Mars", game.Do("wait 2"));
            Assert.Equal(Planet.Type.Mars, GameManager.CurrentPlanet.Origin);
            var screen = game.Screen();
            Assert.Contains("PlanetWelcomeText: ON Mars", screen);
            Assert.Contains("TutorialText: WELCOME TO MARS", screen);
            // On Mars, the next piece at nine stages costs 300000, and the rank comes from the
            // Europa library, starting at its first rank.
            Assert.Contains("NextPiecePrice: 300000", screen);
            Assert.Same(Ranks.LibraryEuropa[0], Ranks.GetCurrentRank());
            // Closing the tutorial and changing planet again returns to Earth and saves
            // CurrentPlanet as 0.
            game.Do("click CloseTutorial", "click ChangePlanet");
            Assert.Contains("scene loaded: Earth", game.Do("wait 2"));
            Assert.Equal("0", game.Pref("CurrentPlanet"));
        }
    }

    [Fact]
    public void RanksListTheDestinationsRanksAndMarkTheCurrent()
    {
        using (GameRun game = new GameRun("PeopleOnMars 250"))
        {
            game.Do("click Rank");
            RankUIItem[] items = UnityEngine.Object.FindObjectsOfType<RankUIItem>();
            // With 250 on Mars, the list shows each Mars rank's requirement in library order, and
            // only the third item, index 2, is marked as current.
            Assert.Equal(Ranks.LibraryMars.Select(r => r.Requirement.ToString()), items.Select(i => i.m_requirement.text));
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, items.Length).Where(i => items[i].m_contentActive.activeSelf));
        }
    }

    [Fact]
    public void PassengersThatLiftTheRankShowTheRankUpPageOnTheNextMenu()
    {
        using (GameRun game = new GameRun("EngineCount 9\nCoins 100\nPeopleOnMars 45"))
        {
            // Forty-five on Mars plus the boarded passengers must reach 50, which moves the rank
            // from index 0 to 1. The test relies on at least five boarding in 1.5 seconds, and the
            // flight then saves NewRankWaiting as 1.
            game.Do("hold AddPeople 1.5");
            game.Fly(9, 30);
            Assert.Equal("1", game.Pref("NewRankWaiting"));
            // The rank-up page appears on the menu that the restart loads, and closing it sets the
            // saved flag back to 0.
            game.Do("click Restart", "wait 0.1");
            var screen = game.Screen();
            Assert.Contains("RankUpName: Settler", screen);
            Assert.Contains("RankUpCoinsPerHour: 180", screen);
            game.Do("click CloseRankUp");
            Assert.Equal("0", game.Pref("NewRankWaiting"));
        }
    }

    [Fact]
    public void TheWelcomePageCreditsWhatTheColonyEarnedWhileAway()
    {
        // The stamp is an hour old, so launching with 50 on Mars credits 180 coins, the same
        // Settler rate that the rank-up page shows.
        string hourAgo = DateTime.UtcNow.AddHours(-1).ToString();
        using (GameRun game = new GameRun("PeopleOnMars 50\nLaunched 1\nSuspendTimeStamp " + hourAgo))
        {
            Assert.Contains("WelcomeCoins: +180", game.Screen());
            Assert.Equal(180, SaveData.GetCoinAmount());
            game.Do("click CloseWelcome", "pause");
            // After the close and the pause, the stamp is set an hour back again, so the resume
            // credits another 180: 180 + 180 = 360.
            PlayerPrefs.SetString("SuspendTimeStamp", hourAgo);
            game.Do("resume");
            Assert.Contains("WelcomeCoins: +180", game.Screen());
            Assert.Equal(360, SaveData.GetCoinAmount());
        }
    }

    [Fact]
    public void AResumeClosesThePopupsAndKeepsTheMenu()
    {
        using (GameRun game = new GameRun("Launched 1\nNewRankWaiting 1\nPeopleOnMars 60"))
        {
            // A waiting rank opens the rank-up page at launch. After the other popups are opened
            // and closed and Settings is left open, a pause and resume show the main page with
            // Settings closed.
            Assert.True(IngameUIManager.Instance.RankUpPage.m_content.activeSelf);
            game.Do("click CloseRankUp", "click Customization", "click CloseCustomization", "click Settings", "pause", "resume");
            Assert.True(IngameUIManager.Instance.MainPage.m_content.activeSelf);
            Assert.False(IngameUIManager.Instance.SettingsPage.m_content.activeSelf);
        }
    }

    [Fact]
    public void AFreeSpinPaysPrizeTimesMultiplierAndRestartsTheTimer()
    {
        using (GameRun game = new GameRun("SpinnerTimeLeft 0"))
        {
            // A timer of 0 makes the spin free, and 30 seconds give both rings time to stop.
            game.Do("click Spinner", "wait 0.2", "click Spin", "wait 30");
            Spinner spinner = UnityEngine.Object.FindObjectOfType<Spinner>();
            // Ring indexes count from 1, so each is lowered by one to pick the prize and the
            // multiplier. The coin balance must equal their product.
            int won = spinner.m_prizes[spinner.m_topRing.GetPrizeIndex() - 1].CoinPrize * spinner.m_multipliers[spinner.m_bottomRing.GetPrizeIndex() - 1];
            Assert.Equal(won, SaveData.GetCoinAmount());
            Assert.Contains("SpinResult: +" + Spinner.FormatNumber(won), game.Screen());
            // The timer restarts at 14400 seconds, which is four hours. The screen already reads 3
            // hours 59 minutes, and the Spin button can no longer be found.
            Assert.Equal("14400", game.Pref("SpinnerTimeLeft"));
            var screen = game.Screen();
            Assert.Contains("Hours: 3", screen);
            Assert.Contains("Minutes:  59", screen);
            Assert.Null(Program.Find("Spin"));
        }
    }

    [Fact]
    public void TutorialsShowWhereTheirCodeShowsThemAndReplay()
    {
        // Here the tutorials are not marked as seen, so the how-to-play text appears at launch and
        // is saved as shown.
        using (GameRun game = new GameRun("EngineCount 8\nCoins 750\nPeopleOnMars 50", seenTutorials: false))
        {
            Assert.Contains("TutorialText: TAP WHEN THE STAGE IS ALMOST BURNT OUT", game.Screen());
            Assert.Equal("1", game.Pref("TutorialShownHowToPlay"));
            // Seven hundred fifty coins buy the ninth stage, the count at which RulesTests shows
            // Mars enabled, and the Mars unlock text follows.
            game.Do("click CloseTutorial", "click AddPiece", "wait 0.1");
            Assert.Contains("TutorialText: MARS IS OPEN: BOARD PASSENGERS FOR THE COLONY", game.Screen());
            Assert.Equal("1", game.Pref("TutorialShownMarsUnlock"));
            // Replaying from Settings shows the four tutorials in this order, each closed before
            // the next, and the replay also marks TutorialShownAccessMars.
            game.Do("click CloseTutorial", "click Settings", "click Tutorial", "wait 0.1");
            foreach (string text in new[] { "TAP WHEN", "WELCOME TO MARS", "MARS IS OPEN", "BRING 50" })
            {
                Assert.Contains(game.Screen(), l => l.StartsWith("TutorialText: " + text));
                game.Do("click CloseTutorial", "wait 0.1");
            }
            Assert.Equal("1", game.Pref("TutorialShownAccessMars"));
        }
        using (GameRun game = new GameRun("EngineCount 9\nPeopleOnMars 50"))
        {
            // Nine stages and 50 on Mars make Mars accessible. Both hints appear within a tenth of
            // a second, and the planet hint is saved as shown.
            game.Do("wait 0.1");
            var screen = game.Screen();
            Assert.Contains("AddPeopleHint: HOLD TO BOARD PASSENGERS", screen);
            Assert.Contains("PlanetHint: FLY TO ANOTHER PLANET", screen);
            Assert.Equal("1", game.Pref("HasPlanetButtonTutorialShown"));
        }
        using (GameRun game = new GameRun("EngineCount 5\nCoins 100"))
        {
            // At five stages the price is 100, which 100 coins cover, so the add-piece hint shows
            // at launch.
            Assert.Contains("AddPieceHint: TAP TO ADD A STAGE", game.Screen());
        }
    }

    [Fact]
    public void ASwipeRightClosesTheCustomizationPage()
    {
        using (GameRun game = new GameRun())
        {
            game.Do("click Customization");
            Assert.True(IngameUIManager.Instance.CustomizationPage.IsOpen);
            // A right swipe closes the open customization page and returns to the main page.
            game.Do("swipe right");
            Assert.False(IngameUIManager.Instance.CustomizationPage.IsOpen);
            Assert.True(IngameUIManager.Instance.MainPage.m_content.activeSelf);
        }
    }
}
