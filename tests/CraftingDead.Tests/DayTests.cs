/*
 * Drives the day controller, weather and underwater view of new worlds frame by frame. SetClock
 * re-runs the day controller's Init with a time just before an hour, so the next frames cross that
 * hour. RunUntil runs frames against real time, since the weather counts real seconds. The tests
 * read the clock text, music, sun and fog, the planned actions across a night save and reload, the
 * rain's effect on the sun, and the water filter and field of view.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using EWeatherType = CraftingDead.CWeatherController.EWeatherType;

namespace CraftingDead.Tests
{
    public class DayTests : EngineTest
    {
        /// <summary>
        /// Both shortcuts read CGameController.Instance on every use, so after a scene reload they
        /// reach whatever controller Instance holds then.
        /// </summary>
        private static CDayController day
        {
            get { return CGameController.Instance.dayController; }
        }

        private static CPlayerManager player
        {
            get { return CGameController.Instance.playerManager; }
        }

        private static string DayText()
        {
            return EngineHost.LiveComponents<Text>().Single(t => t.name == "DayTime").text;
        }

        /// <summary>
        /// Sets the clock through the day controller's own Init (as a loaded world does) pSeconds before pHour.
        /// </summary>
        internal static void SetClock(int pHour, float pSeconds, bool pIsDay, int pDayCount)
        {
            // Worked example: with totalSeconds 2400, hour 21 and 0.1 seconds, Init gets 2400 × 21
            // / 24 - 0.1 = 2099.9; the current planned actions are passed straight back in.
            day.Init(day.totalSeconds * pHour / 24 - pSeconds, pIsDay, pDayCount, day.plannedActions);
        }

        /// <summary>
        /// Runs frames until pDone (the weather counts real seconds), for at most a real minute.
        /// </summary>
        private static void RunUntil(Func<bool> pDone)
        {
            // Stops on pDone or after 60 real seconds, whichever comes first; the assertion after
            // the loop then fails a timed-out wait instead of letting it hang.
            for (var clock = Stopwatch.StartNew(); !pDone() && clock.Elapsed.TotalSeconds < 60;)
            {
                EngineHost.RunFrame();
            }
            Assert.True(pDone());
        }

        [Fact]
        public void ClockRunsFromSevenIntoTheNightAndTheNextDay()
        {
            StartNewWorld(pDebug => pDebug.biome = EBiomeType.Desert);

            EngineHost.RunFrame();
            Assert.Equal("07:00 Day 1", DayText());
            Assert.Equal("Desert", SoundTests.Music());
            // No rain or snow in the desert.
            Assert.Equal(EWeatherType.Nothing, day.nextWeather);

            // A tenth of a second before 21:00 and still flagged as day, so the five frames cross
            // into night.
            SetClock(21, 0.1f, true, 1);
            EngineHost.RunFrames(5);
            Assert.True(day.isNight);
            Assert.Equal("21:00 Night 1", DayText());
            Assert.Equal("Night", SoundTests.Music());
            Assert.Contains(EngineHost.LiveComponents<CFadeImageComponent>(), f => f.name == "NightBegins");
            Assert.Equal(0f, day.sun.GetComponent<Light>().intensity);
            Assert.Equal(9 / 255f, RenderSettings.fogColor.r, 4);

            // The switch back to day at 07:00 raises the day count from 1 to 2.
            SetClock(7, 0.1f, false, 1);
            EngineHost.RunFrames(5);
            Assert.True(day.isDay);
            Assert.Equal("07:00 Day 2", DayText());
            Assert.Equal("Desert", SoundTests.Music());
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void PlannedActionsRunAndGoOnAfterLoadingANightSave()
        {
            // The chained assignment sets enabled first, then quickDay, both to true.
            StartNewWorld(pDebug => pDebug.dayNight.quickDay = pDebug.dayNight.enabled = true);
            // Health is lowered by 10 so the minute health action has something to restore.
            player.UpdateHealth(-10, true);

            // Food at 07:00, 07:40, 08:20 and 09:00; health every minute; the help pack at 09:00.
            RunUntil(() => day.timeSpan >= new TimeSpan(9, 3, 0));
            Assert.Equal(96, player.damageHandler.Food);
            Assert.Equal(100, player.damageHandler.Health);
            Assert.Equal(3, player.GetAmountItem(EBlockType.Bread));

            // Saves at 22:00 and records the time and food, then reloads the same world through
            // the main menu.
            RunUntil(() => day.timeSpan.Hours == 22);
            CCraftingDead.Instance.storage.SaveGame(false);
            TimeSpan saved = day.timeSpan;
            int food = player.damageHandler.Food;
            CCraftingDead.Instance.LoadMainMenuScene();
            EngineHost.RunFrame();
            CCraftingDead.Instance.LoadGame("MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();

            // Only hours and minutes are compared; the seconds may differ.
            Assert.Equal(saved.Hours * 60 + saved.Minutes, day.timeSpan.Hours * 60 + day.timeSpan.Minutes);
            Assert.True(day.isNight);
            Assert.Equal(1, day.dayCount);
            Assert.Equal(3, day.plannedActions.Count);
            Assert.Equal("Night", SoundTests.Music());
            // No action is overdue: no food drain a frame and no second help pack (once the rate popup is closed).
            CGameController.Instance.menuManager.CloseCurrentMenu();
            EngineHost.RunFrames(10);
            // Food may drop by one at most across the ten frames.
            Assert.InRange(player.damageHandler.Food, food - 1, food);
            Assert.Equal(3, player.GetAmountItem(EBlockType.Bread));
            Assert.Equal("Night", SoundTests.Music());
        }

        [Fact]
        public void RainComesPausesAndDarkensTheSkyInTheField()
        {
            StartNewWorld();
            var weather = CGameController.Instance.weatherController;
            // Runs and pauses end with the next real second; the second run lasts.
            CraftingDeadHost.Parts.Set(weather, "weatherDurationMin", 0);
            CraftingDeadHost.Parts.Set(weather, "weatherDurationMax", 1);
            CraftingDeadHost.Parts.Set(weather, "timeBetweenWeather", 0);

            RunUntil(() => day.nextWeather == EWeatherType.Rain);
            // The next rain is set to last 600 seconds so it is still running after the 150
            // frames.
            CraftingDeadHost.Parts.Set(weather, "weatherDurationMin", 600);
            CraftingDeadHost.Parts.Set(weather, "weatherDurationMax", 600);
            RunUntil(() => day.nextWeather == EWeatherType.Nothing);
            RunUntil(() => day.nextWeather == EWeatherType.Rain);
            EngineHost.RunFrames(150);
            // Darker than the clear sky's 0.1.
            Assert.True(day.sun.GetComponent<Light>().intensity < 0.9f);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void SkyClearsWhenTheRainEndsBeforeItsBlendIsDone()
        {
            StartNewWorld();
            RunUntil(() => day.nextWeather == EWeatherType.Rain);
            EngineHost.RunSeconds(10f);
            // The rain's run ends while the sky is still darkening.
            CGameController.Instance.weatherController.HideWeather();
            // Twelve seconds give the sun time to settle before its intensity is read.
            EngineHost.RunSeconds(12f);
            // Back to the clear sky's 0.1.
            Assert.InRange(day.sun.GetComponent<Light>().intensity, 0.88f, 0.92f);
        }

        [Fact]
        public void WaterAtTheHeadTintsAndWidensTheView()
        {
            StartNewWorld();
            var filter = EngineHost.LiveComponents<Image>().Single(i => i.name == "WaterFilter");
            // The head cell is one above the cell that the player's position falls in.
            CPosition3 head = ((CPosition3)player.transform.position).Append(0, 1, 0);

            world.CreateBlock(EBlockType.Water01, head, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            EngineHost.RunFrame();
            // Water at the head gives a blue filter at alpha 0.2 and a 90 degree view; removing it
            // returns alpha 0 and 85 degrees.
            Assert.Equal(new Color(0f, 0f, 1f, 0.2f), filter.color);
            Assert.Equal(90f, Camera.main.fieldOfView);

            world.RemoveBlock(head, ESource.PlayerOrNPC);
            EngineHost.RunFrame();
            Assert.Equal(0f, filter.color.a);
            Assert.Equal(85f, Camera.main.fieldOfView);
        }
    }
}
