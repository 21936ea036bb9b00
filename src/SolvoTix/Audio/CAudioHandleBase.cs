using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix.Audio
{
    /// <summary>
    /// Plays the registered sounds from one object (an NPC, the player). Each sound gets an
    /// AudioSource of the object that is not playing, or a new one, so sounds do not cut each other
    /// off and a looped sound can be stopped through the source it returns.
    /// </summary>
    public abstract class CAudioHandleBase
    {
        /// <summary>
        /// The object the sounds come from.
        /// </summary>
        protected readonly GameObject soundSource;

        private readonly List<AudioSource> sources = new List<AudioSource>();

        protected CAudioHandleBase(GameObject pObject)
        {
            soundSource = pObject;
        }

        protected abstract CSoundManagerBase GetManager();

        /// <summary>
        /// Plays the sound of pCategory and pId from the object, in a loop or once, in 3D or (pIs2D)
        /// without position. Returns the source it plays on; null when the sound is not registered,
        /// has no clip, or the object is gone.
        /// </summary>
        public AudioSource PlaySound(int pCategory, int pId, bool pLoop, bool pIs2D)
        {
            CSoundManagerBase manager = GetManager();
            if (manager == null || soundSource == null)
            {
                return null;
            }
            CAudioClipBase clip = manager.GetClip(pCategory, pId);
            if (clip == null)
            {
                return null;
            }

            AudioSource source = GetFreeSource();
            return clip.Play(source, pLoop, pIs2D) ? source : null;
        }

        private AudioSource GetFreeSource()
        {
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                if (sources[i] == null)
                {
                    sources.RemoveAt(i);
                }
                else if (!sources[i].isPlaying)
                {
                    return sources[i];
                }
            }
            AudioSource source = soundSource.AddComponent<AudioSource>();
            sources.Add(source);
            return source;
        }
    }
}
