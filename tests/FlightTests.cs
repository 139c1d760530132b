/*
 * Drives whole flights through GameRun by typing the start's commands with timed waits, then
 * checks the reported lines, the screen texts and the game's statics. Each test builds its own
 * GameRun inside a using block, so Dispose checks that no error was reported and deletes the save
 * folder. The waits of 5.24 and 2.94 seconds are the tap moments GameRun.Fly also uses for perfect
 * stages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The flight's jobs, typed into the start as a player would.</summary>
public class FlightTests
{
    [Fact]
    public void StartIgnitionCountsDownOpensTheTowerAndLiftsOff()
    {
        using (GameRun game = new GameRun())
        {
            // The countdown already reads 3 right after the click, before any time has passed.
            var lines = game.Do("click StartIgnition");
            Assert.Contains("CountdownNumber: 3", game.Screen());
            // By 1.2 seconds into the countdown, the tower's opening animation is playing.
            lines.AddRange(game.Do("wait 1.2"));
            Assert.True(RocketTower.Instance.m_animator.isPlaying);
            // After 4.2 seconds in all, the three countdown sounds have each been reported once,
            // in falling order, and the rocket has risen above half a unit.
            lines.AddRange(game.Do("wait 3"));
            string[] countdown = lines.Where(l => l.StartsWith("sound: countDown")).ToArray();
            Assert.Equal(new[] { "sound: countDown03", "sound: countDown02", "sound: countDown01" }, countdown);
            Assert.Equal(GameState.Flying, GameManager.State);
            Assert.True(Rocket.Instance.transform.position.y > 0.5f);
        }
    }

    [Fact]
    public void APerfectTapFiresTheNextStageWithItsRatingAndPause()
    {
        using (GameRun game = new GameRun("EngineCount 3"))
        {
            // With three stages, the tap comes 5.24 seconds after ignition, the moment GameRun.Fly
            // treats as the first stage's perfect window.
            game.Do("click StartIgnition", "wait 5.24");
            Engine first = Rocket.Instance.Engine;
            var lines = game.Do("tap");
            Assert.Contains("sound: perfectHit", lines);
            Assert.Contains("Rating: PERFECT", game.Screen());
            Assert.True(RocketEffects.Instance.FlameEffectVariables.ParticlePerfect3.isPlaying);
            // The tap makes a different Engine the rocket's current one, so the first stage has
            // been dropped.
            Assert.NotSame(first, Rocket.Instance.Engine);
            // 0.9 seconds after the tap, the new stage still has its full scale of 1. By 1.2
            // seconds it has begun to shrink, which shows a pause before the next stage burns.
            game.Do("wait 0.9");
            Assert.Equal(1f, Rocket.Instance.Engine.Scale);
            game.Do("wait 0.3");
            Assert.True(Rocket.Instance.Engine.Scale < 1f);
        }
    }

    [Fact]
    public void AStageLeftToBurnOutBlowsTheRocketUp()
    {
        // Nine stages and 100 coins let passengers board. No tap follows ignition, so the first
        // stage is left to burn out within 5.4 seconds.
        using (GameRun game = new GameRun("EngineCount 9\nCoins 100"))
        {
            game.Do("hold AddPeople 0.1");
            Assert.True(ResourceManager.CurrentPeopleInRocket > 0);
            var lines = game.Do("click StartIgnition", "wait 5.4");
            Assert.Contains("sound: rocketExplosionBig", lines);
            Assert.NotNull(Object.FindObjectOfType<BlownOutRocketPiece>());
            game.Do("wait 4");
            // Four seconds after the blast, the flight has ended with the Explosion reason, and
            // the save file holds the positive score as BestScore.
            Assert.Equal(GameManager.EndSituation.Explosion, GameManager.Instance.EndReason);
            var screen = game.Screen();
            Assert.Contains("Topic: CLASSIC KABOOM!", screen);
            Assert.Contains("DeadText: PASSENGERS LOST", screen);
            Assert.Equal(GameManager.Instance.Score.ToString(), game.Pref("BestScore"));
            Assert.True(GameManager.Instance.Score > 0);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ThePeakEndsTheFlightWithItsScoreAndText(bool newRecord)
    {
        // The flight beats a saved best of 100 but not one of 100000, so the two cases cover the
        // record ending and the normal ending.
        using (GameRun game = new GameRun(newRecord ? "BestScore 100" : "BestScore 100000"))
        {
            // Two perfect taps, then the rocket's height is sampled every 0.02 seconds until the
            // game-over page turns on, keeping the highest value seen.
            var lines = game.Do("click StartIgnition", "wait 5.24", "tap", "wait 2.94", "tap");
            float peak = 0;
            while (!IngameUIManager.Instance.GameOverPage.m_content.activeSelf)
            {
                peak = Mathf.Max(peak, Rocket.Instance.transform.position.y);
                lines.AddRange(game.Do("wait 0.02"));
            }
            lines.AddRange(game.Do("wait 1.5"));
            // The score is three times the peak height, truncated: a peak of 40.25 gives
            // (int)120.75 = 120. The assert needs the sampled peak to give exactly this value, so
            // the sampling step must stay small.
            Assert.Equal((int)(peak * 3), GameManager.Instance.Score);
            Assert.Equal(newRecord ? GameManager.Instance.Score : 100000, SaveData.GetBestScore());
            var screen = game.Screen();
            if (newRecord)
            {
                Assert.Contains("Topic: CLASSIC RECORD!", screen);
                Assert.Contains("sound: newHighscore", lines);
            }
            else
            {
                // Without a record, the topic is one of the texts in Constants.SuccessTexts,
                // whichever one the game picked.
                Assert.Contains(screen, l => Constants.SuccessTexts.Any(t => l == "Topic: " + t));
                Assert.Contains("sound: normalScore", lines);
            }
            // RestoreStatics sets Social.SignInAccepted back to its launch value of false.
            // Authenticate therefore reports failure, ReportScore reports nothing, and no
            // leaderboard text appears.
            Assert.Contains("sign-in: failed", lines);
            Assert.DoesNotContain("Leaderboard: LEADERBOARD", screen);
            Assert.NotNull(SharePlatform.Instance.Screenshot);
        }
    }

    [Fact]
    public void ACapsuleParachutesDownAndItsPassengersStepOut()
    {
        using (GameRun game = new GameRun("EngineCount 9\nCoins 50"))
        {
            // Fifty coins pay for the passengers boarded in half a second of holding. Their count
            // is kept to compare with the figures that later step out on the planet.
            game.Do("hold AddPeople 0.5");
            int passengers = ResourceManager.CurrentPeopleInRocket;
            // Early taps: every stage fires, the rocket stays short of Mars.
            game.Do("click StartIgnition", "wait 4.24", "tap");
            // Eight more taps at 0.96 second gaps make nine in all, one for each stage.
            for (int i = 1; i < 9; i++) game.Do("wait 0.96", "tap");
            // A minute of waiting gives the capsule time to parachute down and its passengers to
            // appear.
            var lines = game.Do("wait 60");
            Assert.Contains("sound: parachuteOpen", lines);
            Assert.True(IngamePlanet.Instance.LandedOnEarth);
            Assert.False(IngameUIManager.Instance.MainPage.m_buttonPlanets.activeSelf);
            Assert.Equal(passengers, Object.FindObjectsOfType<PeopleOnPlanet>().Length);
            // A landing on Earth credits no one to Mars.
            Assert.Equal("0", SaveData.GetPeopleAmountOnMars().ToString());
        }
    }

    [Fact]
    public void ANineStageFlightLandsOnMarsAndCreditsItsPassengers()
    {
        using (GameRun game = new GameRun("EngineCount 9\nCoins 50"))
        {
            game.Do("hold AddPeople 0.5");
            int passengers = ResourceManager.CurrentPeopleInRocket;
            // More than one passenger is needed, so the credit checked below is a real count.
            Assert.True(passengers > 1);
            // Nine perfect stages and 30 more seconds bring the rocket to Mars.
            var lines = game.Fly(9, 30);
            Assert.Contains(lines, l => l.StartsWith("sound: reachMars"));
            Assert.Equal(GameManager.EndSituation.LandedOnPlanet, GameManager.Instance.EndReason);
            Assert.False(IngamePlanet.Instance.LandedOnEarth);
            Assert.Equal(passengers, SaveData.GetPeopleAmountOnMars());
            Assert.Contains("Colonists: " + passengers, game.Screen());
        }
    }

    [Fact]
    public void PauseStopsTimeUntilUnpause()
    {
        using (GameRun game = new GameRun())
        {
            // Pausing during the countdown: two seconds later, time is stopped and the countdown
            // still reads 3.
            game.Do("click StartIgnition", "click Pause", "wait 2");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("PausedText: PAUSED", game.Screen());
            Assert.Contains("CountdownNumber: 3", game.Screen());
            game.Do("click Unpause", "wait 3");
            Assert.Equal(GameState.Flying, GameManager.State);
            // In flight, Escape toggles the pause: the first press stops time and the second
            // restores a scale of 1.
            game.Do("key Escape");
            Assert.Equal(0f, Time.timeScale);
            game.Do("key Escape");
            Assert.Equal(1f, Time.timeScale);
            // The pause and resume commands in flight leave timeScale at 0.
            game.Do("pause", "resume");
            Assert.Equal(0f, Time.timeScale);
        }
    }

    [Fact]
    public void RestartReloadsTheSceneAndMenuLoadsTheMenu()
    {
        using (GameRun game = new GameRun())
        {
            // Execute must accept the Restart click after eight seconds of flight. Apart from
            // sounds, restarting reports exactly these two lines, in this order.
            game.Do("click StartIgnition", "wait 8");
            var lines = game.Do("click Restart", "wait 0.1");
            Assert.Equal(new[] { "promo square removed", "scene loaded: Earth" }, lines.Where(l => !l.StartsWith("sound")).ToArray());
            Assert.Equal(GameState.WaitingIgnition, GameManager.State);
            game.Do("click StartIgnition", "wait 8");
            // After a second flight, the Menu button loads the Menu scene the same way.
            Assert.Contains("scene loaded: Menu", game.Do("click Menu", "wait 0.1"));
        }
    }
}

