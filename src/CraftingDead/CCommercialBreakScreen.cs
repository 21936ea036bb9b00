using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Screen that counts down the seconds before an interstitial ad.
    /// </summary>
    public class CCommercialBreakScreen : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Text s poctem sekund do reklamy")]
        private Text secondsText;

        private void Awake()
        {
            CAssert.AutoCheck<CCommercialBreakScreen>(this);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the seconds left before the ad.
        /// </summary>
        public void SetText(int pSeconds)
        {
            secondsText.text = pSeconds.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
