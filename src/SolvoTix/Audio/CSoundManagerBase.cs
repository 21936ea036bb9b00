using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace SolvoTix.Audio
{
    /// <summary>
    /// The sound side of a game: the sound clips by category and id, the music by id on one looping
    /// source, the UI sounds, the custom roll-off curves by id, and the volumes, which are exposed
    /// parameters of the AudioMixer in decibels. The AudioListener is expected on the manager's
    /// object, which follows the current observer.
    /// </summary>
    public class CSoundManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Quietest level of a mixer parameter; a linear volume of 0 gives it.
        /// </summary>
        private const float C_MIN_DECIBELS = -80f;

        [Tooltip("Mixer whose exposed parameters GetVolume and SetVolume read and write")]
        [SerializeField]
        private AudioMixer mixer;

        [Tooltip("Mixer group the sounds play through")]
        [SerializeField]
        private AudioMixerGroup soundGroup;

        [Tooltip("Mixer group the music plays through")]
        [SerializeField]
        private AudioMixerGroup musicGroup;

        [Tooltip("Every sound clip of the game; a category and id pair must be unique")]
        [SerializeField]
        private CAudioClipBase[] clips = new CAudioClipBase[0];

        [Tooltip("Every music of the game; a music id must be unique")]
        [SerializeField]
        private CAudioMusicClipBase[] musicClips = new CAudioMusicClipBase[0];

        [Tooltip("Audio sources whose roll-off the clips with the same custom curve id take")]
        [SerializeField]
        private CCustomAudioCurveIdBase[] customCurves = new CCustomAudioCurveIdBase[0];

        private readonly Dictionary<long, CAudioClipBase> clipMap = new Dictionary<long, CAudioClipBase>();
        private readonly Dictionary<int, CAudioMusicClipBase> musicMap = new Dictionary<int, CAudioMusicClipBase>();
        private readonly Dictionary<int, AudioSource> curveMap = new Dictionary<int, AudioSource>();

        /// <summary>
        /// Sounds asked for but not registered; each is reported once.
        /// </summary>
        private readonly HashSet<long> reportedMissing = new HashSet<long>();

        private AudioSource musicSource;
        private AudioSource uiSource;
        private int playingMusicId;
        private bool musicPlaying;
        private CAudioObserverBase observer;

        /// <summary>
        /// Registers the clips, music and curves, and puts the music and UI sources on pOwner's
        /// object, the one that lives through scene loads. Runs once; later calls do nothing.
        /// </summary>
        public void Init(MonoBehaviour pOwner)
        {
            if (musicSource != null)
            {
                return;
            }

            foreach (CAudioClipBase clip in clips)
            {
                if (clip != null)
                {
                    clipMap[Key(clip.GetCategory(), clip.GetId())] = clip;
                }
            }
            foreach (CAudioMusicClipBase music in musicClips)
            {
                if (music != null)
                {
                    musicMap[music.GetMusicId()] = music;
                }
            }
            foreach (CCustomAudioCurveIdBase curve in customCurves)
            {
                AudioSource template = curve != null ? curve.GetComponent<AudioSource>() : null;
                if (template != null)
                {
                    curveMap[curve.GetCurveId()] = template;
                }
            }

            GameObject owner = pOwner.gameObject;
            musicSource = owner.AddComponent<AudioSource>();
            musicSource.loop = true;
            musicSource.spatialBlend = 0f;
            musicSource.outputAudioMixerGroup = musicGroup;

            uiSource = owner.AddComponent<AudioSource>();
            uiSource.spatialBlend = 0f;
            uiSource.outputAudioMixerGroup = soundGroup;
        }

        /// <summary>
        /// Plays the music of pMusicId in a loop; the music already playing goes on undisturbed, and
        /// an id without music stops the music.
        /// </summary>
        public void PlayMusic(int pMusicId)
        {
            if (musicSource == null || (musicPlaying && playingMusicId == pMusicId))
            {
                return;
            }

            CAudioMusicClipBase music;
            if (!musicMap.TryGetValue(pMusicId, out music) || !music.Play(musicSource))
            {
                StopMusic();
                return;
            }
            playingMusicId = pMusicId;
            musicPlaying = true;
        }

        public void StopMusic()
        {
            musicPlaying = false;
            if (musicSource != null)
            {
                musicSource.Stop();
            }
        }

        /// <summary>
        /// The clip registered for the pair, or null (a missing pair is logged once).
        /// </summary>
        public CAudioClipBase GetClip(int pCategory, int pId)
        {
            long key = Key(pCategory, pId);
            CAudioClipBase clip;
            if (!clipMap.TryGetValue(key, out clip) && reportedMissing.Add(key))
            {
                CDebug.LogWarning("Sound of category " + pCategory + " and id " + pId + " is not registered.", this);
            }
            return clip;
        }

        /// <summary>
        /// The exposed mixer parameter pName in decibels; false (and 0 dB) without a mixer or such a
        /// parameter.
        /// </summary>
        public bool GetVolume(string pName, out float pDecibels)
        {
            pDecibels = 0f;
            return mixer != null && mixer.GetFloat(pName, out pDecibels);
        }

        /// <summary>
        /// Sets the exposed mixer parameter pName from a linear volume, 0 (silent) to 1 (full),
        /// which it stores in decibels; false without a mixer or such a parameter.
        /// </summary>
        public bool SetVolume(string pName, float pVolume)
        {
            return mixer != null && mixer.SetFloat(pName, LinearToDecibels(pVolume));
        }

        /// <summary>
        /// Linear volume of a level in decibels: 0 dB is 1, -20 dB is 0.1, -80 dB and below is 0.
        /// </summary>
        public static float DecibelsToLinear(float pDecibels)
        {
            if (pDecibels <= C_MIN_DECIBELS)
            {
                return 0f;
            }
            return Mathf.Pow(10f, pDecibels / 20f);
        }

        private static float LinearToDecibels(float pVolume)
        {
            if (pVolume <= 0f)
            {
                return C_MIN_DECIBELS;
            }
            return Mathf.Max(C_MIN_DECIBELS, 20f * (float)Math.Log10(pVolume));
        }

        private static long Key(int pCategory, int pId)
        {
            return ((long)pCategory << 32) | (uint)pId;
        }

        internal AudioMixerGroup SoundGroup
        {
            get { return soundGroup; }
        }

        /// <summary>
        /// The source whose roll-off the curve id stands for, or null.
        /// </summary>
        internal AudioSource GetCurveTemplate(int pCurveId)
        {
            AudioSource template;
            curveMap.TryGetValue(pCurveId, out template);
            return template;
        }

        internal void PlayUISound(CAudioClipBase pClip)
        {
            if (uiSource != null && pClip != null)
            {
                pClip.Play(uiSource, false, true);
            }
        }

        internal void SetObserver(CAudioObserverBase pObserver)
        {
            observer = pObserver;
        }

        internal void RemoveObserver(CAudioObserverBase pObserver)
        {
            if (observer == pObserver)
            {
                observer = null;
            }
        }

        /// <summary>
        /// The listener on this object hears from where the observer stands.
        /// </summary>
        private void LateUpdate()
        {
            if (observer != null)
            {
                Transform target = observer.transform;
                transform.position = target.position;
                transform.rotation = target.rotation;
            }
        }
    }
}
