/*
 * Turns on sound logging and plays one sound of each kind through the player's audio handle. It
 * then moves the clock to night and back to day, and checks the console for a "Play" line for
 * every sound, including the night ambience and the night-start and day-start cues. It also checks
 * that no sound was reported as unregistered. Music finds the game object's looping AudioSource
 * and names its clip.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// The music playing on the game's music source, or "none".
        /// </summary>
        internal static string Music()
        {
            // Single throws unless exactly one live looping source sits on the game object.
            AudioSource music = EngineHost.LiveComponents<AudioSource>().Single(s => s.gameObject == CCraftingDead.Instance.gameObject && s.loop);
            return music.isPlaying ? music.clip.name : "none";
        }

        [Fact]
        public void SoundsReachTheManagerWhichLogsThem()
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                // Logging is switched on through the debug hook before the world starts, so every
                // sound played afterwards is printed.
                StartNewWorld(pDebug => pDebug.soundLogging = true);
                CAudioHandle sounds = CGameController.Instance.playerManager.audioHandle;
                Assert.NotNull(sounds.PlaySound(EPlayerSound.BuildBlock));
                Assert.NotNull(sounds.PlaySound(ENpcType.Zombie));
                Assert.NotNull(sounds.PlaySound(EWeaponType.Bow));
                Assert.NotNull(sounds.PlaySound(EOthersSound.Doors));
                // Moving the clock to 21 and playing frames starts the night; moving it to 7 then
                // starts the day.
                DayTests.SetClock(21, 0.1f, true, 1);
                EngineHost.RunFrames(5);
                DayTests.SetClock(7, 0.1f, false, 1);
                EngineHost.RunFrames(5);
            }
            finally
            {
                Console.SetOut(console);
            }
            foreach (var sound in new[] { "BuildBlock", "Zombie", "Bow", "Doors", "Night", "NightStart", "DayStart" })
            {
                // Each name is matched with its line ending, so "Night" cannot pass by matching
                // inside "NightStart".
                Assert.Contains("Play " + sound + Environment.NewLine, log.ToString());
            }
            Assert.DoesNotContain("is not registered", log.ToString());
        }
    }
}
