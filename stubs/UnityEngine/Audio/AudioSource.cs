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
		private float sourcePitch = 1f;
		private bool sourceLoop;
		private bool sourceMute;
		private float sourceSpatialBlend;
		private AudioMixerGroup mixerGroup;

		private bool started;
		private bool paused;
		// Time.time when the clip (re)started from its beginning; later than now while delayed.
		private float startTime;
		// Time.time when the last one-shot ends.
		private float oneShotEnd = float.NegativeInfinity;

		public AudioSource()
		{
		}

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

		public float pitch
		{
			get { return sourcePitch; }
			set { sourcePitch = value; }
		}

		public bool loop
		{
			get { return sourceLoop; }
			set { sourceLoop = value; }
		}

		public bool mute
		{
			get { return sourceMute; }
			set { sourceMute = value; }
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
				if (!started || paused || sourceClip == null)
				{
					return false;
				}
				return sourceLoop || now < startTime + ClipSeconds();
			}
		}

		/// <summary>Plays the clip from its beginning (also after Pause).</summary>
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

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			started = true;
			paused = false;
			startTime = Time.time + (delay > 0f ? delay : 0f);
		}

		public void Stop()
		{
			started = false;
			paused = false;
			oneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (started && !paused)
			{
				paused = true;
			}
		}

		/// <summary>Plays clip once over whatever plays, leaving clip and the playing state alone.</summary>
		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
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

		// Real time a clip takes at this pitch.
		private float SecondsOf(AudioClip pClip)
		{
			if (pClip == null || pClip.length <= 0f)
			{
				return 0f;
			}
			float p = sourcePitch < 0f ? -sourcePitch : sourcePitch;
			return p < 1e-6f ? float.PositiveInfinity : pClip.length / p;
		}
	}
}
