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
		/// <summary>Stays the same for one finger from Began to Ended.</summary>
		public int fingerId { get; set; }

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public Vector2 position { get; set; }

		public int tapCount { get; set; }

		public TouchPhase phase { get; set; }
	}
}
