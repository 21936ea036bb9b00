using UnityEngine;

namespace SolvoTix.Audio
{
    /// <summary>
    /// Marks the AudioSource on its object as the roll-off (custom curve, minimum and maximum
    /// distance) that the sounds with this curve id take; the sound manager lists these objects.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public abstract class CCustomAudioCurveIdBase : MonoBehaviour
    {
        public abstract int GetCurveId();
    }
}
