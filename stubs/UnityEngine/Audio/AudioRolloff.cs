// Stand-in for UnityEngine.AudioRolloffMode, AudioSourceCurveType and AnimationCurve (Unity engine):
// plain values that an AudioSource keeps; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic
	}

	public enum AudioSourceCurveType
	{
		CustomRolloff
	}

	public class AnimationCurve
	{
	}
}
