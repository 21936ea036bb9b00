// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its settings and whether it plays;
// nothing is heard. It plays from Play until Stop, or, when not looping, until the clip's length
// has passed (a placeholder clip lasts 0 s, so it is over at once). Time is Time.time.
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private AudioClip sourceClip;
		private float sourceVolume = 1f;
		private bool sourceLoop;
		private float sourceSpatialBlend;
		private AudioMixerGroup mixerGroup;

		private bool started;
		// Time.time when the clip (re)started from its beginning; later than now while delayed.
		private float startTime;
		// Time.time when the last one-shot ends.
		private float oneShotEnd = float.NegativeInfinity;

		public AudioClip clip
		{
			get { return sourceClip; }
			set { sourceClip = value; }
		}

		public float volume
		{
			get { return sourceVolume; }
			set { sourceVolume = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public bool loop
		{
			get { return sourceLoop; }
			set { sourceLoop = value; }
		}

		/// <summary>0 = 2D, 1 = 3D.</summary>
		public float spatialBlend
		{
			get { return sourceSpatialBlend; }
			set { sourceSpatialBlend = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public AudioMixerGroup outputAudioMixerGroup
		{
			get { return mixerGroup; }
			set { mixerGroup = value; }
		}

		public bool isPlaying
		{
			get
			{
				float now = Time.time;
				if (now < oneShotEnd)
				{
					return true;
				}
				if (!started || sourceClip == null)
				{
					return false;
				}
				return sourceLoop || now < startTime + ClipSeconds();
			}
		}

		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		private AnimationCurve rolloffCurve = new AnimationCurve();

		public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
		{
			return rolloffCurve;
		}

		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
		{
			rolloffCurve = curve;
		}

		/// <summary>Plays the clip from its beginning.</summary>
		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			started = true;
			startTime = Time.time + (delay > 0f ? delay : 0f);
		}

		public void Stop()
		{
			started = false;
			oneShotEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				return;
			}
			float end = Time.time + SecondsOf(clip);
			if (end > oneShotEnd)
			{
				oneShotEnd = end;
			}
		}

		private float ClipSeconds()
		{
			return SecondsOf(sourceClip);
		}

		private static float SecondsOf(AudioClip pClip)
		{
			return pClip == null ? 0f : pClip.length;
		}
	}
}
