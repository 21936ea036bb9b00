using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The sun's light, bright by day and dim at night.
    /// </summary>
    public class CSun : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Svetlo slunce")]
        private Light sunLight;

        [SerializeField, Tooltip("Intenzita svetla ve dne")]
        private float dayIntensity = 1f;

        [SerializeField, Tooltip("Intenzita svetla v noci")]
        private float nightIntensity = 0f;

        private void Awake()
        {
            CAssert.AutoCheck<CSun>(this);
        }

        /// <summary>
        /// pNight goes from 0 (day) to 1 (night).
        /// </summary>
        public void SetIntensity(float pNight)
        {
            sunLight.intensity = Mathf.Lerp(dayIntensity, nightIntensity, pNight);
        }
    }
}
