// Stand-in for UnityEngine.Time (Unity engine): the clock of the stand-in's frame loop. Every frame
// lasts EngineHost.FrameTime (scaled by timeScale); fixed steps last EngineHost.FixedStep.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of the current frame: FrameTime * timeScale (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime
		{
			get { return EngineHost.inFixedStep ? EngineHost.FixedStep : EngineHost.FrameTime * EngineHost.timeScaleValue; }
		}

		public static float unscaledDeltaTime
		{
			get { return EngineHost.FrameTime; }
		}

		/// <summary>Scaled seconds at the start of this frame (of this fixed step inside FixedUpdate).</summary>
		public static float time
		{
			get { return (float)(EngineHost.inFixedStep ? EngineHost.fixedTime : EngineHost.frameStartTime); }
		}

		/// <summary>Frames started since the engine was reset (1 in the first frame).</summary>
		public static int frameCount
		{
			get { return EngineHost.frameCount; }
		}

		public static float timeScale
		{
			get { return EngineHost.timeScaleValue; }
			set { EngineHost.timeScaleValue = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return EngineHost.FixedStep; }
		}
	}
}
