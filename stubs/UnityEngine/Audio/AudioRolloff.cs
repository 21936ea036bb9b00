// Stand-in for UnityEngine.AudioRolloffMode, AudioSourceCurveType and AnimationCurve (Unity engine):
// plain values that an AudioSource keeps; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public enum AudioSourceCurveType
	{
		CustomRolloff,
		SpatialBlend,
		ReverbZoneMix,
		Spread
	}

	public class AnimationCurve
	{
	}
}
