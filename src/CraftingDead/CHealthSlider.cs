using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Panel with the health of the aimed block or NPC: a bar filled by the share of health left,
    /// and the numbers.
    /// </summary>
    public class CHealthSlider : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Panel s ukazatelem (potomek, ne tento objekt)")]
        private GameObject sliderPanel;

        [SerializeField, Tooltip("Povinne. Vypln ukazatele (meni se jeji sirka)")]
        private RectTransform fill;

        [SerializeField, Tooltip("Povinne. Text s poctem zivotu")]
        private Text healthText;

        private void Awake()
        {
            CAssert.AutoCheck<CHealthSlider>(this);
        }

        public void ShowSlider(CDamageHandlerBase pDamageHandler)
        {
            UpdateSlider(pDamageHandler);
            sliderPanel.SetActive(true);
        }

        /// <summary>
        /// Shows pDamageHandler's health; a hidden panel stays hidden.
        /// </summary>
        public void UpdateSlider(CDamageHandlerBase pDamageHandler)
        {
            if (pDamageHandler == null)
            {
                return;
            }
            float share = pDamageHandler.MaxHealth > 0 ? (float)pDamageHandler.Health / pDamageHandler.MaxHealth : 0f;
            fill.localScale = new Vector3(Mathf.Clamp01(share), 1f, 1f);
            healthText.text = pDamageHandler.Health + "/" + pDamageHandler.MaxHealth;
        }

        public void HideSlider()
        {
            sliderPanel.SetActive(false);
        }
    }
}
