// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Pause()
		{
		}

		/// <summary>Removes the particles (there are none here).</summary>
		public void Clear()
		{
		}

		/// <summary>Advances the system by t seconds at once, as Unity does.</summary>
		public void Simulate(float t)
		{
		}
	}
}
