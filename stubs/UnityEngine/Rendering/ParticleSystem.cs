// Stand-in for UnityEngine.ParticleSystem (Unity engine): remembers whether it plays, emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private bool playing;

		public ParticleSystem()
		{
		}

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}

		/// <summary>Removes the particles (there are none here).</summary>
		public void Clear()
		{
		}

		/// <summary>Advances the system by t seconds at once and leaves it paused, as Unity does.</summary>
		public void Simulate(float t)
		{
			playing = false;
		}
	}
}
