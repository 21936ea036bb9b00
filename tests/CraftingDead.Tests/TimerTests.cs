/*
 * Checks the timer methods on a bare MonoBehaviour: one timer fires once, one fires a fixed number
 * of times and one repeats until StopTimer. EngineHost seconds advance all three together.
 */
using SolvoTix;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class TimerTests : EngineTest
    {
        private class Owner : MonoBehaviour
        {
        }

        [Fact]
        public void TimersFireAsFramesPass()
        {
            var owner = LoadSceneWith<Owner>("Timers");
            int single = 0, counted = 0, endless = 0;
            owner.Timer(() => single++, 0.5f);
            owner.Timer(() => counted++, 0.1f, 3, 0.1f);
            var timer = owner.Timer(() => endless++, 0f, 0.1f);

            // 0.4 s is before the single timer's 0.5 s delay, and 0.7 s is after it.
            EngineHost.RunSeconds(0.4f);
            Assert.Equal(0, single);
            EngineHost.RunSeconds(0.3f);
            Assert.Equal(1, single);

            EngineHost.RunSeconds(2f);
            Assert.Equal(1, single);
            // The counted timer stops at three calls even after two more seconds.
            Assert.Equal(3, counted);
            var fired = endless;
            Assert.True(fired > 5);

            // StopTimer takes the handle returned by Timer, and after it the endless count no
            // longer rises.
            owner.StopTimer(timer);
            EngineHost.RunSeconds(1f);
            Assert.Equal(fired, endless);
        }
    }
}
