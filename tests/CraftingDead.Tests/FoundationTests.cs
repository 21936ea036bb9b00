/*
 * Checks engine pieces that need no world: settings kept between instances, rounding of points to
 * block cells, the order of grid positions near a centre, and the thread controller's hand-off
 * from a worker to the main thread.
 */
using System.Linq;
using System.Threading;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class FoundationTests : EngineTest
    {
        [Fact]
        public void SettingsChangedAreReadBackByNewSettings()
        {
            var settings = new CGameSettings();
            // Defaults start at 30; a second instance reads back what the first wrote, while
            // ParticlesEnabled, untouched here, stays true.
            Assert.Equal(30f, settings.RenderDistance);
            settings.RenderDistance = 50f;
            settings.BloodEnabled = false;

            var again = new CGameSettings();
            Assert.Equal(50f, again.RenderDistance);
            Assert.False(again.BloodEnabled);
            Assert.True(again.ParticlesEnabled);
        }

        [Fact]
        public void PickedPointFallsInItsBlockCell()
        {
            // Each coordinate goes to the nearest integer: 2.4 → 2, -0.6 → -1, 0.5 → 1, -2.51 →
            // -3, 0.49 → 0, 6.6 → 7.
            Assert.Equal(new CPosition3(2, -1, 1), (CPosition3)new Vector3(2.4f, -0.6f, 0.5f));
            Assert.Equal(new CPosition3(-3, 0, 7), (CPosition3)new Vector3(-2.51f, 0.49f, 6.6f));
        }

        [Fact]
        public void NearPositionsStartAtTheCentreAndCoverTheRing()
        {
            var centre = new CPosition2(5, -3);
            var near = CUtility.GetNearPositionsToRange(centre, 2);
            Assert.Equal(centre, near[0]);
            // Range 2 covers a 5 × 5 square around the centre, 25 distinct cells; the first 9 form
            // the 3 × 3 ring.
            Assert.Equal(25, near.Distinct().Count());
            Assert.All(near, p => Assert.True(System.Math.Abs(p.x - 5) <= 2 && System.Math.Abs(p.y + 3) <= 2));
            // the first ring comes before the second
            Assert.All(near.Take(9), p => Assert.True(System.Math.Abs(p.x - 5) <= 1 && System.Math.Abs(p.y + 3) <= 1));
        }

        [Fact]
        public void ThreadControllerRunsWorkOffTheMainThreadAndHandsItBackInUpdate()
        {
            var threads = LoadSceneWith<CThreadController>("Threads");
            threads.StartAsyncThread();
            var main = Thread.CurrentThread.ManagedThreadId;
            int worker = 0, handedBackOn = 0;
            var done = new ManualResetEventSlim();
            threads.AddToAsyncThread(state =>
            {
                worker = Thread.CurrentThread.ManagedThreadId;
                // Queued on the worker before done is set, so the action is already waiting when
                // Wait returns, yet it runs only in the next frame, on the test thread.
                threads.AddToMainThread(() => handedBackOn = Thread.CurrentThread.ManagedThreadId);
                done.Set();
            }, null);

            Assert.True(done.Wait(5000));
            Assert.NotEqual(main, worker);
            Assert.Equal(0, handedBackOn);
            EngineHost.RunFrame();
            Assert.Equal(main, handedBackOn);
        }
    }
}
