using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The player's panel at the top left. Its food and armour icons pulse once when those values
    /// change.
    /// </summary>
    public class CInfoPlayerManager : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Ikona jidla")]
        private GameObject foodIcon;

        [SerializeField, Tooltip("Povinne. Ikona brneni")]
        private GameObject armorIcon;

        private static readonly Vector3 pulseScale = CVector3.one * 1.2f;
        private const float PULSE_TIME = 0.1f;
        private const int FOOD = 0;
        private const int ARMOR = 1;

        /// <summary>
        /// The running pulse of each icon, by FOOD and ARMOR.
        /// </summary>
        private readonly LTDescr[] tweens = new LTDescr[2];

        private void Awake()
        {
            CAssert.AutoCheck<CInfoPlayerManager>(this);
        }

        public void PulseFood()
        {
            Pulse(foodIcon, FOOD);
        }

        public void PulseArmor()
        {
            Pulse(armorIcon, ARMOR);
        }

        /// <summary>
        /// Grows the icon to 1.2 and back, 0.1 s each way; a pulse still running is cut short.
        /// </summary>
        private void Pulse(GameObject pIcon, int pIndex)
        {
            if (tweens[pIndex] != null)
            {
                tweens[pIndex].cancel();
            }
            pIcon.transform.localScale = CVector3.one;
            tweens[pIndex] = LeanTween.scale(pIcon, pulseScale, PULSE_TIME);
            tweens[pIndex].setOnComplete(() => tweens[pIndex] = LeanTween.scale(pIcon, CVector3.one, PULSE_TIME));
        }
    }
}
