/*
 * Makes the object's scale pulse. StartPulse records the current local scale once as the base.
 * PulseUp and PulseDown then start each other through LeanTween completion callbacks. The pulsing
 * flag is read only when a down-swing ends, and StopPulse clears it, cancels the tween and
 * restores the base.
 */
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Pulses the object's scale up and back down again and again, through LeanTween.
    /// </summary>
    public class CScaleAnimationComponent : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Nasobek velikosti na vrcholu pulzu.")]
        private float pulseScale = 1.15f;

        [SerializeField]
        [Tooltip("Delka jednoho pulzu (nahoru a zpet) v sekundach.")]
        private float pulseTime = 0.8f;

        private bool pulsing;
        private bool hasBaseScale;
        private Vector3 baseScale;

        public void StartPulse()
        {
            if (pulsing)
            {
                return;
            }
            // The base is taken only once, so a scale set elsewhere after StopPulse is replaced by
            // this base on the next pulse.
            if (!hasBaseScale)
            {
                baseScale = transform.localScale;
                hasBaseScale = true;
            }
            pulsing = true;
            PulseUp();
        }

        /// <summary>
        /// Stops the pulse and puts the scale back to what it was before.
        /// </summary>
        public void StopPulse()
        {
            pulsing = false;
            // Cancels every LeanTween tween on this GameObject, not only the pulse.
            LeanTween.cancel(gameObject);
            if (hasBaseScale)
            {
                transform.localScale = baseScale;
            }
        }

        private void PulseUp()
        {
            // With 1.15 and 0.8 s, a base of (2, 2, 2) reaches (2.3, 2.3, 2.3) in 0.4 s.
            LeanTween.scale(gameObject, baseScale * pulseScale, pulseTime / 2f)
                .setEase(LeanTweenType.easeInOutQuad)
                .setOnComplete(PulseDown);
        }

        private void PulseDown()
        {
            LeanTween.scale(gameObject, baseScale, pulseTime / 2f)
                .setEase(LeanTweenType.easeInOutQuad)
                .setOnComplete(() =>
                {
                    if (pulsing)
                    {
                        PulseUp();
                    }
                });
        }
    }
}
