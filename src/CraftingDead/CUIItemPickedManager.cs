using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Shows what the player just gained: the item's icon and "+amount" for a short time. More of
    /// the same item while it is shown adds up; another item takes its place.
    /// </summary>
    public class CUIItemPickedManager : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Panel sebraneho predmetu (potomek, ne tento objekt)")]
        private GameObject pickedPanel;

        [SerializeField, Tooltip("Povinne. Ikona sebraneho predmetu")]
        private Image itemIcon;

        [SerializeField, Tooltip("Povinne. Pocet sebranych kusu")]
        private Text amountText;

        [SerializeField, Tooltip("Jak dlouho (s) se sebrany predmet zobrazuje")]
        private float showTime = 2f;

        private EBlockType shownType;
        private int shownAmount;

        /// <summary>
        /// Seconds the panel stays on; 0 or less when it is off.
        /// </summary>
        private float timeLeft;

        private void Awake()
        {
            CAssert.AutoCheck<CUIItemPickedManager>(this);
            pickedPanel.SetActive(false);
        }

        public void PickedItem(EBlockType pType, int pAmount)
        {
            if (timeLeft > 0f && pType == shownType)
            {
                shownAmount += pAmount;
            }
            else
            {
                shownType = pType;
                shownAmount = pAmount;
                itemIcon.sprite = CConfigBlocks.GetBlockSprite(pType);
            }
            amountText.text = "+" + shownAmount;
            timeLeft = showTime;
            pickedPanel.SetActive(true);
        }

        private void Update()
        {
            if (timeLeft <= 0f)
            {
                return;
            }
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                pickedPanel.SetActive(false);
            }
        }
    }
}
