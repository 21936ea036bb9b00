using System;
using SolvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// Countdowns in real time on the UnbiasedTime clock: the hour bonus button and the real-time counter.
    /// </summary>
    public class CountdownTests : EngineTest
    {
        private class Counter : CRealTimeCounter
        {
            public int finished;

            protected override void OnCountdownFinished()
            {
                finished++;
            }
        }

        [Fact]
        public void HourBonusButtonCountsDownLockedThenUnlocks()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var bonus = UnityEngine.Object.FindObjectOfType<CHourBonusButton>();
            var button = bonus.GetComponent<Button>();
            var time = Online.Part<Text>(bonus);
            EngineHost.RunFrame();
            Assert.False(button.interactable);
            Assert.Matches("^(00:59:5[0-9]|01:00:00)$", time.text);

            UnbiasedTime.Offset = TimeSpan.FromHours(1);
            EngineHost.RunFrame();
            Assert.True(button.interactable);
            Assert.Equal("Take your bonus", time.text);
        }

        [Fact]
        public void RealTimeCounterKeepsItsEndAcrossARestart()
        {
            Counter counter = StartCounter();
            DateTime end = UnbiasedTime.Instance.Now() + counter.GetTimeRemaining();
            EngineHost.Quit();

            EngineHost.Reset();
            EngineHost.SetDataPath(dataDir);
            UnbiasedTime.Offset = TimeSpan.FromSeconds(30);
            counter = StartCounter();
            Assert.InRange((UnbiasedTime.Instance.Now() + counter.GetTimeRemaining() - end).TotalSeconds, -0.1, 0.1);
            Assert.False(counter.CountdownFinished());

            UnbiasedTime.Offset = TimeSpan.FromSeconds(61);
            EngineHost.RunSeconds(1.1f);
            Assert.True(counter.CountdownFinished());
            Assert.Equal(1, counter.finished);
        }

        /// <summary>
        /// A scene with a counter of 60 seconds, as a scene file sets its key and length.
        /// </summary>
        private static Counter StartCounter()
        {
            EngineHost.RegisterScene("Counter", () =>
            {
                var counter = CraftingDeadHost.Parts.Add<Counter>("Counter");
                CraftingDeadHost.Parts.Set(counter, "key", "Counter");
                CraftingDeadHost.Parts.Set(counter, "timeToCountdown", 60);
            });
            SceneManager.LoadScene("Counter");
            EngineHost.RunFrame();
            return UnityEngine.Object.FindObjectOfType<Counter>();
        }
    }
}
