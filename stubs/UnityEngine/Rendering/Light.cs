// Stand-in for UnityEngine.Light (Unity engine): keeps its values; nothing is lit.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
