// Stand-in for UnityEngine.Screen (Unity engine): the window size set by the host
// (EngineHost.SetScreen, 1280x720 by default) and a fixed 160 dpi.
namespace UnityEngine
{
	public static class Screen
	{
		internal static int screenWidth = 1280;
		internal static int screenHeight = 720;

		public static int width { get { return screenWidth; } }

		public static int height { get { return screenHeight; } }

		public static float dpi { get { return 160f; } }
	}
}
