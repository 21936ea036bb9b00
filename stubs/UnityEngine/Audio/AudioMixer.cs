// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine): stores its exposed parameters and mixes
// nothing. Every name counts as exposed and starts at 0 (0 dB, Unity's usual initial value).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>Blank placeholder (Resources.Load of a missing asset).</summary>
		internal AudioMixer()
		{
		}

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		/// <summary>The last value set for name, 0 when never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			if (!parameters.TryGetValue(name, out value))
			{
				value = 0f;
			}
			return true;
		}
	}
}
