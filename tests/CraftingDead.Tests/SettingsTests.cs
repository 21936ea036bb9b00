/*
 * Changes each user setting, restarts the game on the same data directory and checks that every
 * value reads back the same. It then checks that the master volume reached the audio mixer as
 * decibels and converts back unchanged.
 */
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class SettingsTests : EngineTest
    {
        [Fact]
        public void SettingsPersistAcrossARestartAndTheVolumeReachesTheMixer()
        {
            CraftingDeadHost.Game.Start(dataDir);
            CGameSettings settings = CCraftingDead.Instance.settings;
            settings.RenderDistance = 50;
            settings.TouchSensitivity = 35;
            settings.MasterVolume = 0.1f;
            settings.BloodEnabled = false;
            settings.ParticlesEnabled = false;
            settings.Quality = 2;

            // Quit then Start on the same dataDir is a full restart, so only what the game
            // persisted can survive.
            CraftingDeadHost.Game.Quit();
            CraftingDeadHost.Game.Start(dataDir);
            EngineHost.RunFrame();
            // The restart builds a new settings object, so it is read again instead of reusing the
            // old reference.
            settings = CCraftingDead.Instance.settings;
            Assert.Equal(50, settings.RenderDistance);
            Assert.Equal(35, settings.TouchSensitivity);
            Assert.Equal(0.1f, settings.MasterVolume);
            Assert.False(settings.BloodEnabled);
            Assert.False(settings.ParticlesEnabled);
            Assert.Equal(2, settings.Quality);
            // 0.1 is -20 dB, and reads back as 0.1.
            CCraftingDead.Instance.soundManager.GetVolume("MasterVolume", out float decibels);
            // Only three decimals are compared, because the decibel value comes from a logarithm
            // of a float.
            Assert.Equal(-20f, decibels, 3);
            // Read back through the mixer, so four decimals absorb the round trip.
            Assert.Equal(0.1f, CCraftingDead.Instance.soundManager.MasterVolume, 4);
        }
    }
}
