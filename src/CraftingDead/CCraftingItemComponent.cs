using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// One entry of the crafting list: the item a recipe makes and how many of it the inventory
    /// holds. An entry the inventory cannot pay for is shown faded.
    /// </summary>
    public class CCraftingItemComponent : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Obrazek polozky")]
        private Image itemImage;

        [SerializeField, Tooltip("Povinne. Pocet kusu v inventari")]
        private Text amountText;

        public EBlockType Type { get; private set; }

        /// <summary>
        /// The inventory pays for the recipe; set by the crafting manager through SetActive.
        /// </summary>
        public bool IsActive { get; private set; }

        private void Awake()
        {
            CAssert.AutoCheck<CCraftingItemComponent>(this);
        }

        public void Init(EBlockType pType)
        {
            Type = pType;
            itemImage.sprite = CConfigBlocks.GetBlockSprite(pType);
        }

        /// <summary>
        /// pActive says whether the recipe can be crafted (faded when not), pAmount is how many of
        /// the item the inventory holds.
        /// </summary>
        public void SetActive(bool pActive, int pAmount)
        {
            IsActive = pActive;
            amountText.text = pAmount.ToString();
            float alpha = pActive ? 1f : 0.3f;
            CMeltingItemComponent.SetAlpha(GetComponent<Image>(), alpha);
            CMeltingItemComponent.SetAlpha(itemImage, alpha);
            CMeltingItemComponent.SetAlpha(amountText, alpha);
        }

        /// <summary>
        /// A tap on the entry selects it in the crafting manager that lists it.
        /// </summary>
        public void Select()
        {
            CCraftingManager manager = GetComponentInParent<CCraftingManager>();
            if (manager != null)
            {
                manager.OnSelectItem(this);
            }
        }
    }
}
