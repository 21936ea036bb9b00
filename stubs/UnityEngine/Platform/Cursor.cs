// Stand-in for UnityEngine.Cursor and CursorLockMode (Unity engine): plain values the scripts set
// and read back; reset to unlocked and visible on EngineHost.Resetting.
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public static class Cursor
	{
		static Cursor()
		{
			EngineHost.Resetting += () =>
			{
				lockState = CursorLockMode.None;
				visible = true;
			};
		}

		public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

		public static bool visible { get; set; } = true;
	}
}
