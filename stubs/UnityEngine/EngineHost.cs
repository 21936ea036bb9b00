// Stand-in for the Unity player's engine loop: not part of Unity's API. The host program and the
// tests drive the stand-in engine through this class (frames, scenes, prefabs, reset).
using System;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Fixed time of one frame in seconds (Time.deltaTime before timeScale).</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Fixed physics step (Time.fixedDeltaTime).</summary>
		public const float FixedStep = 0.02f;

		/// <summary>Raised first in every frame, before any message (Input turns its new state into Down/Up).</summary>
		public static event Action FrameStarting;

		/// <summary>Raised in each fixed step after the FixedUpdate messages (physics moves bodies, sends trigger/collision messages).</summary>
		public static event Action PhysicsStep;

		/// <summary>Raised after Update and the coroutines, before LateUpdate (Animator, LeanTween).</summary>
		public static event Action AfterUpdate;

		/// <summary>Raised last in every frame, after destroyed objects are gone (ad networks finish loading).</summary>
		public static event Action FrameEnded;

		/// <summary>Raised by Reset(): every subsystem clears its static state. Handlers stay subscribed.</summary>
		public static event Action Resetting;

		internal static void RaiseFrameStarting() { FrameStarting?.Invoke(); }
		internal static void RaisePhysicsStep() { PhysicsStep?.Invoke(); }
		internal static void RaiseAfterUpdate() { AfterUpdate?.Invoke(); }
		internal static void RaiseFrameEnded() { FrameEnded?.Invoke(); }
		internal static void RaiseResetting() { Resetting?.Invoke(); }
	}
}
