/*
 * Checks the save defaults, best score, gacha pool, pricing, ranks and planet access by calling
 * the game's static and scene classes directly after GameRun has launched on the given prefs. In
 * these prefs, CurrentPlanet 0 is Earth and 1 is Mars, and the screen command is used only to
 * confirm a shown price.
 */
using System.Linq;
using Xunit;

/// <summary>The rules the jobs rest on, through the game's own classes in a loaded scene.</summary>
public class RulesTests
{
    [Fact]
    public void ANewPlayerStartsWithTheSavedDefaults()
    {
        using (GameRun game = new GameRun())
        {
            // With no prefs besides the tutorial flags, the player has the start coins, two
            // stages, audio on and Earth, and only the first look is owned and in use.
            Assert.Equal(Constants.StartCoinAmount, SaveData.GetCoinAmount());
            Assert.Equal(2, SaveData.GetEngineCount());
            Assert.Equal(2, Rocket.Instance.Engines.Count);
            Assert.True(SaveData.AudioEnabled());
            Assert.Equal(Planet.Type.Earth, SaveData.GetCurrentPlanet().Origin);
            CustomizationItem[] items = RocketCustomization.Instance.Items;
            Assert.Same(items[0], SaveData.GetLastUsedCustomizationItem());
            Assert.True(SaveData.OwnsCustomizationItem(items[0]));
            Assert.DoesNotContain(items.Skip(1), SaveData.OwnsCustomizationItem);
            Assert.False(SaveData.HasPlayerGotAllCustomizationItems());
        }
    }

    [Fact]
    public void TheBestScoreKeepsTheHigher()
    {
        using (GameRun game = new GameRun("BestScore 500"))
        {
            // A lower score leaves 500 in place, and a higher one replaces it.
            SaveData.SaveBestScore(400);
            Assert.Equal(500, SaveData.GetBestScore());
            SaveData.SaveBestScore(600);
            Assert.Equal(600, SaveData.GetBestScore());
        }
    }

    [Fact]
    public void TheGachaPoolHoldsEachLookOnceAfterARefill()
    {
        using (GameRun game = new GameRun())
        {
            RocketCustomization customization = RocketCustomization.Instance;
            // Refilling twice must not double the pool. Drawing once per look returns each look
            // once, and the next draw throws because the pool is empty.
            customization.ReInitializeGachaList();
            customization.ReInitializeGachaList();
            var drawn = customization.Items.Select(i => customization.GetItemForGacha()).ToList();
            Assert.Equal(customization.Items.OrderBy(i => i.Name), drawn.OrderBy(i => i.Name));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => customization.GetItemForGacha());
        }
    }

    [Theory]
    [InlineData("Earth", 5, 100)]
    [InlineData("Mars", 5, 20000)]
    [InlineData("Mars", 18, 15000000)]
    public void TheNextPieceIsPricedByPlanetAndStageCount(string planet, int engines, int price)
    {
        int origin = planet == "Earth" ? 0 : 1;
        using (GameRun game = new GameRun("CurrentPlanet " + origin + "\nEngineCount " + engines))
        {
            // Earth at five stages costs 100, Mars at five costs 20000 and Mars at eighteen costs
            // 15000000, and the screen shows the same figure.
            Assert.Equal(price, ResourceManager.GetNextPiecePrice());
            Assert.Contains("NextPiecePrice: " + price, game.Screen());
        }
    }

    [Theory]
    [InlineData(0, 49, 0)]
    [InlineData(0, 50, 1)]
    [InlineData(1, 100, 1)]
    public void TheRankIsTheHighestThePopulationMeets(int origin, int people, int rank)
    {
        // On Earth the rank counts people on Mars, and on Mars it counts people on Europa.
        // Forty-nine stays at rank 0 and 50 reaches rank 1.
        string key = origin == 0 ? "PeopleOnMars" : "PeopleOnEuropa";
        using (GameRun game = new GameRun("CurrentPlanet " + origin + "\n" + key + " " + people))
        {
            Assert.Equal(rank, Ranks.GetCurrentRank().Index);
            Assert.Same(origin == 0 ? Ranks.LibraryMars[rank] : Ranks.LibraryEuropa[rank], Ranks.GetCurrentRank());
        }
    }

    [Theory]
    [InlineData(0, 8, 0, false, false)]
    [InlineData(0, 9, 49, true, false)]
    [InlineData(0, 9, 50, true, true)]
    [InlineData(1, 2, 50, true, true)]
    public void PlanetsOpenWithStagesAndPeopleOnMars(int origin, int engines, int people, bool marsEnabled, bool marsAccessible)
    {
        using (GameRun game = new GameRun("CurrentPlanet " + origin + "\nEngineCount " + engines + "\nPeopleOnMars " + people))
        {
            // Earth is always enabled. Mars opens at nine stages and becomes reachable at 50
            // people on Mars, while on Mars two stages are enough. In every case here, Europa is
            // enabled exactly when Mars is reachable.
            Assert.True(GameManager.IsPlanetEnabled(Planet.Type.Earth));
            Assert.Equal(marsEnabled, GameManager.IsPlanetEnabled(Planet.Type.Mars));
            Assert.Equal(marsAccessible, GameManager.IsPlanetAccessible(Planet.Type.Mars));
            Assert.Equal(marsAccessible, GameManager.IsPlanetEnabled(Planet.Type.Europa));
        }
    }
}
