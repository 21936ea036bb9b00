using UnityEngine;

namespace SolvoTix.Audio
{
    /// <summary>
    /// A music asset, registered with the sound manager under its music id.
    /// </summary>
    public abstract class CAudioMusicClipBase : ScriptableObject
    {
        [Tooltip("The music")]
        [SerializeField]
        private AudioClip clip;

        [Tooltip("Volume of the music")]
        [Range(0f, 1f)]
        [SerializeField]
        private float volume = 1f;

        public abstract int GetMusicId();

        /// <summary>
        /// Plays the music in a loop on pSource from its beginning; false when it has no clip.
        /// </summary>
        internal bool Play(AudioSource pSource)
        {
            if (clip == null)
            {
                return false;
            }
            pSource.clip = clip;
            pSource.loop = true;
            pSource.volume = volume;
            pSource.Play();
            return true;
        }
    }
}
