using UnityEngine;

namespace SolvoTix.Audio
{
    /// <summary>
    /// A sound asset: one or more clip variants of one sound (one is picked at random each time)
    /// and its volume, registered with the sound manager under its category and id. A 3D sound
    /// takes the roll-off of its custom curve when the manager has one for the id.
    /// </summary>
    public abstract class CAudioClipBase : ScriptableObject
    {
        [Tooltip("Variants of the sound")]
        [SerializeField]
        private AudioClip[] clips = new AudioClip[0];

        [Tooltip("Volume of the sound")]
        [Range(0f, 1f)]
        [SerializeField]
        private float volume = 1f;

        protected abstract CSoundManagerBase GetManager();

        /// <summary>
        /// Id of the custom roll-off curve; -1 is none.
        /// </summary>
        protected virtual int GetCustomCurveId()
        {
            return -1;
        }

        public abstract int GetId();

        public abstract int GetCategory();

        /// <summary>
        /// Plays one variant on pSource: in a loop as the source's clip, or once over whatever the
        /// source plays. pIs2D plays it without position. False when there is no variant.
        /// </summary>
        internal bool Play(AudioSource pSource, bool pLoop, bool pIs2D)
        {
            if (clips.Length == 0)
            {
                return false;
            }
            AudioClip clip = clips[Random.Range(0, clips.Length)];
            if (clip == null)
            {
                return false;
            }

            CSoundManagerBase manager = GetManager();
            if (manager != null)
            {
                pSource.outputAudioMixerGroup = manager.SoundGroup;
            }
            pSource.spatialBlend = pIs2D ? 0f : 1f;
            AudioSource curve = pIs2D || manager == null ? null : manager.GetCurveTemplate(GetCustomCurveId());
            if (curve != null)
            {
                pSource.rolloffMode = curve.rolloffMode;
                pSource.minDistance = curve.minDistance;
                pSource.maxDistance = curve.maxDistance;
                pSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, curve.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
            }

            if (pLoop)
            {
                pSource.clip = clip;
                pSource.loop = true;
                pSource.volume = volume;
                pSource.Play();
            }
            else
            {
                pSource.loop = false;
                pSource.volume = 1f;
                pSource.PlayOneShot(clip, volume);
            }
            return true;
        }
    }
}
