/*
 * Covers library features the game itself never calls, using the example subclasses and the scene
 * built by ExampleScene.Load. Input time passes only through EngineHost frames and seconds.
 * Wall-clock time moves only through UnbiasedTime.Offset, so each outcome follows from steps the
 * test takes. The areas covered are input bindings that are saved and reloaded, mouse-look
 * clamping and its start from a turned body, crosshair spread recovery, an option switch that
 * wraps, pooled UI particle images, projectile hits and fading, and a real-time counter that must
 * keep its end across a restart or a reset.
 */
using System;
using SolvoTixExample;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// The SolvoTix parts that the game does not use, through the example's subclasses and scene.
    /// </summary>
    public class SolvoTixLibraryTests : EngineTest
    {
        [Fact]
        public void BindingsSurviveASaveAndReloadAndARebindMovesTheButton()
        {
            var input = new CExampleInput();
            input.Init();
            // Jump moves to J; SaveChanges then persists the bindings, without which a new
            // instance would start from the defaults.
            input.ChangeButtonKey(CExampleInput.C_JUMP, KeyCode.J);
            input.SaveChanges();

            // A second instance starts from whatever was saved.
            var reloaded = new CExampleInput();
            reloaded.Init();
            // Strafe was never rebound, so its key for the true side must still be D after the
            // reload.
            Assert.Equal(KeyCode.D, reloaded.GetKeyCode(CExampleInput.C_STRAFE, true));
            EngineHost.SetKey(KeyCode.Space, true);
            EngineHost.RunFrame();
            // Space no longer jumps, so the rebind replaced the old key instead of adding J beside
            // it.
            Assert.False(reloaded.GetKey(CExampleInput.C_JUMP));
            EngineHost.SetKey(KeyCode.J, true);
            EngineHost.RunFrame();
            Assert.True(reloaded.GetKey(CExampleInput.C_JUMP));
        }

        [Fact]
        public void MouseLookPitchStaysWithinItsClamp()
        {
            ExampleScene.Load();
            // One frame with the left mouse button held starts the look; ClearInput then releases
            // all input.
            EngineHost.SetKey(KeyCode.Mouse0, true);
            EngineHost.RunFrame();
            EngineHost.ClearInput();

            // A steady upward axis for ten frames drives the pitch past its limit, so it must stop
            // at about -90 degrees.
            EngineHost.SetAxis("Mouse Y", 10f);
            EngineHost.RunFrames(10);
            Assert.InRange(ExampleScene.look.Pitch, -90.01f, -89f);
        }

        [Fact]
        public void MouseLookStartedOnATurnedBodyPitchesTheCameraAlongIt()
        {
            ExampleScene.Load();
            // The body is turned before the look starts: the mouse only pitches the camera, which keeps facing the
            // body's way.
            var look = ExampleScene.look;
            look.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            // Start is called again after the turn, so the look takes the new body rotation as its
            // starting point.
            look.Start();
            EngineHost.SetKey(KeyCode.Mouse0, true);
            EngineHost.RunFrame();
            EngineHost.ClearInput();

            EngineHost.SetAxis("Mouse Y", 1f);
            EngineHost.RunFrame();
            // The test expects one frame of 1 on Mouse Y to pitch the camera by -4 degrees.
            Assert.Equal(-4f, look.Pitch, 1);
            // The camera's yaw stays at the body's 90 degrees, because only the pitch changed.
            Assert.Equal(90f, look.cameraTransform.eulerAngles.y, 1);
        }

        [Fact]
        public void CrosshairSpreadReturnsToItsMinimumAfterAnImpulse()
        {
            ExampleScene.Load();
            var crosshair = ExampleScene.crosshair;
            crosshair.EnableCrosshair(0);
            crosshair.SetMinimumSpread(0.2f);
            // Four seconds let the spread settle at the 0.2 minimum before the resting position is
            // read.
            EngineHost.RunSeconds(4f);
            var rest = ExampleScene.crosshairPart.rect.localPosition.x;

            crosshair.AddImpulse(10f);
            EngineHost.RunSeconds(0.3f);
            // An impulse of 10 pushes the part more than 10 units outward within 0.3 seconds.
            Assert.True(ExampleScene.crosshairPart.rect.localPosition.x > rest + 10f);
            EngineHost.RunSeconds(4f);
            // After four more seconds the part is back at rest, to two decimals.
            Assert.Equal(rest, ExampleScene.crosshairPart.rect.localPosition.x, 2);
            // AddImpulse(0) adds nothing and returns the current spread, which has fallen back to
            // the 0.2 minimum.
            Assert.Equal(0.2f, crosshair.AddImpulse(0f), 2);
        }

        [Fact]
        public void SwitchButtonWrapsRoundItsOptions()
        {
            ExampleScene.Load();
            // The switch starts on option 0, "Low".
            ExampleScene.switchButton.UpdateComponent(0);

            // Previous from index 0 wraps to the last index, 2, which shows "High".
            ExampleScene.previous.onClick.Invoke();
            Assert.Equal(2, ExampleScene.switchButton.applied);
            Assert.Equal("High", ExampleScene.optionText.text);
            // Next from the last index wraps back to 0.
            ExampleScene.next.onClick.Invoke();
            Assert.Equal(0, ExampleScene.switchButton.applied);
            Assert.Equal("Low", ExampleScene.optionText.text);
        }

        [Fact]
        public void UIEffectsImageReturnsToThePoolWhenItsTweenCompletes()
        {
            ExampleScene.Load();
            ExampleScene.effects.CallParticleEffect();
            // Two frames let the effect take three images and start them flying.
            EngineHost.RunFrames(2);
            Assert.Equal(3, ExampleScene.FlyingParticles());

            EngineHost.RunSeconds(2f);
            // After two seconds every tween has completed and its image is back in the pool.
            Assert.Equal(0, ExampleScene.FlyingParticles());
            // A returned image keeps the position where its flight ended, at the score's x.
            Assert.Equal(ExampleScene.score.transform.position.x, ExampleScene.particles.GetChild(0).position.x, 2);
            ExampleScene.effects.CallParticleEffect();
            EngineHost.RunFrames(2);
            Assert.Equal(3, ExampleScene.FlyingParticles());
            // The second call reuses the pooled images: there are still three children and none
            // were added.
            Assert.Equal(3, ExampleScene.particles.childCount);
        }

        [Fact]
        public void ProjectileReportsTheHitColliderAndDistance()
        {
            ExampleScene.Load();
            var projectile = ExampleScene.projectile;
            // Shot from the origin along +z.
            projectile.Shoot(Vector3.zero, Vector3.forward, ExampleScene.look.transform);
            EngineHost.RunSeconds(0.5f);

            Assert.Equal("Target", projectile.hitCollider.name);
            // The target's collider lies 19 units along that path.
            Assert.Equal(19f, projectile.hitDistance, 2);
            // The projectile deactivates as soon as it has hit.
            Assert.False(projectile.gameObject.activeSelf);
        }

        [Fact]
        public void FirstProjectileWithNothingInRangeFadesOverItsLengthPastTheRange()
        {
            ExampleScene.Load();
            // Backward there is nothing to hit; at 10 units a second with a range of 10 it fades from 10 to 12 units.
            var projectile = ExampleScene.projectile;
            projectile.BaseInit(Vector3.zero, -Vector3.forward, 10f, 10f, null, ExampleScene.look.transform, 10f, Physics.DefaultRaycastLayers);
            // At 10 units a second, 1.1 seconds is 11 units, inside the 10 to 12 fade, so the
            // projectile is still active.
            EngineHost.RunSeconds(1.1f);
            Assert.True(projectile.gameObject.activeSelf);
            // 0.2 more seconds takes it to 13 units, past the fade, and it has hit nothing.
            EngineHost.RunSeconds(0.2f);
            Assert.Null(projectile.hitCollider);
            Assert.False(projectile.gameObject.activeSelf);
        }

        [Fact]
        public void RealTimeCounterKeepsItsEndAcrossARestartThenRingsThreeTimes()
        {
            ExampleScene.Load();
            // The end is taken as an absolute time: unbiased now plus the time remaining.
            DateTime end = UnbiasedTime.Instance.Now() + ExampleScene.counter.GetTimeRemaining();
            EngineHost.Quit();

            // The host is reset onto the same data, so the counter's saved state is read on the
            // next load.
            EngineHost.Reset();
            EngineHost.SetDataPath(dataDir);
            // A 30 s offset acts as 30 seconds spent closed; the remaining time must shrink by as
            // much, so now plus remaining still lands within 0.1 s of the saved end.
            UnbiasedTime.Offset = TimeSpan.FromSeconds(30);
            ExampleScene.Load();
            var counter = ExampleScene.counter;
            Assert.InRange((UnbiasedTime.Instance.Now() + counter.GetTimeRemaining() - end).TotalSeconds, -0.1, 0.1);
            Assert.False(counter.CountdownFinished());

            // A 61 s offset puts the clock past the end, and three seconds of frames let the
            // counter finish and ring.
            UnbiasedTime.Offset = TimeSpan.FromSeconds(61);
            EngineHost.RunSeconds(3f);
            Assert.True(counter.CountdownFinished());
            Assert.Equal(3, counter.rings);
        }

        [Fact]
        public void RealTimeCounterResetWhileItRunsRingsThreeTimesOnce()
        {
            ExampleScene.Load();
            // A reset while the countdown runs starts it again; when due it finishes once, so it rings three times.
            var counter = ExampleScene.counter;
            EngineHost.RunSeconds(1f);
            // After one second of running, ResetTimer starts the countdown over.
            counter.ResetTimer();
            UnbiasedTime.Offset = TimeSpan.FromSeconds(61);
            EngineHost.RunSeconds(3f);
            Assert.True(counter.CountdownFinished());
            // Three rings, not six, so the reset left only one finish due.
            Assert.Equal(3, counter.rings);
        }
    }
}
