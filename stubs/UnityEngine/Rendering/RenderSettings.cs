// Stand-in for UnityEngine.RenderSettings (Unity engine): the scene's fog and ambient light,
// stored and shown nowhere. Back to Unity's defaults on EngineHost.Resetting.
namespace UnityEngine
{
	public static class RenderSettings
	{
		private static Color fog;
		private static Color ambientSky;

		static RenderSettings()
		{
			SetDefaults();
			EngineHost.Resetting += SetDefaults;
		}

		public static Color fogColor
		{
			get { return fog; }
			set { fog = value; }
		}

		public static Color ambientSkyColor
		{
			get { return ambientSky; }
			set { ambientSky = value; }
		}

		private static void SetDefaults()
		{
			fog = new Color(0.5f, 0.5f, 0.5f, 1f);
			ambientSky = new Color(0.212f, 0.227f, 0.259f, 1f);
		}
	}
}
