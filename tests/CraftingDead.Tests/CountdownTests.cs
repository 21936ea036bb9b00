/*
 * Starts the game and runs one frame, then checks that the hour bonus button is locked with about
 * an hour left. Once UnbiasedTime.Offset moves the clock an hour ahead, it must unlock and show
 * its prompt.
 */
using System;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// A countdown in real time on the UnbiasedTime clock: the hour bonus button.
    /// </summary>
    public class CountdownTests : EngineTest
    {
        [Fact]
        public void HourBonusButtonCountsDownLockedThenUnlocks()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var bonus = UnityEngine.Object.FindObjectOfType<CHourBonusButton>();
            var button = bonus.GetComponent<Button>();
            var time = Online.Part<Text>(bonus);
            EngineHost.RunFrame();
            Assert.False(button.interactable);
            // Up to ten real seconds may pass before the first frame, so the text may read
            // anything from 00:59:50 to 01:00:00.
            Assert.Matches("^(00:59:5[0-9]|01:00:00)$", time.text);

            UnbiasedTime.Offset = TimeSpan.FromHours(1);
            EngineHost.RunFrame();
            Assert.True(button.interactable);
            Assert.Equal("Take your bonus", time.text);
        }
    }
}
