// Stand-in for UnityEngine.Touch and TouchPhase (Unity engine): one finger on the screen. The host
// builds these (settable members) and hands them to EngineHost.SetTouches.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default, int tapCount = 1, float deltaTime = 0f)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.rawPosition = position;
			this.phase = phase;
			this.deltaPosition = deltaPosition;
			this.tapCount = tapCount;
			this.deltaTime = deltaTime;
		}

		/// <summary>Stays the same for one finger from Began to Ended.</summary>
		public int fingerId { get; set; }

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public Vector2 position { get; set; }

		public Vector2 rawPosition { get; set; }

		/// <summary>Movement since the last frame in pixels.</summary>
		public Vector2 deltaPosition { get; set; }

		/// <summary>Seconds since the last change of this touch.</summary>
		public float deltaTime { get; set; }

		public int tapCount { get; set; }

		public TouchPhase phase { get; set; }
	}
}
