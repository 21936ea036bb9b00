// Stand-in for UnityEngine.AudioClip (Unity engine): a sound that is never heard. A placeholder
// clip (Resources.Load of missing audio) lasts 0 seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float lengthSeconds;

		/// <summary>Blank placeholder (Resources.Load of missing art): 0 seconds long.</summary>
		internal AudioClip()
		{
		}

		/// <summary>Length in seconds.</summary>
		public float length
		{
			get { return lengthSeconds; }
		}
	}
}
