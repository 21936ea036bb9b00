using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// One entry of the furnace list: a recipe (the item it makes) or a fuel. It shows the item
    /// and, for a recipe, the energy it needs; for a fuel, the energy it gives. Inactive entries
    /// (not enough resources, or away from the furnace) are shown faded.
    /// </summary>
    public class CMeltingItemComponent : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Obrazek polozky")]
        private Image itemImage;

        [SerializeField, Tooltip("Povinne. Text s energii (potrebnou u receptu, davanou u paliva)")]
        private Text infoText;

        public EBlockType Type { get; private set; }

        /// <summary>
        /// The entry can be used now; set by the melting manager through SetActive.
        /// </summary>
        public bool IsActive { get; private set; }

        private void Awake()
        {
            CAssert.AutoCheck<CMeltingItemComponent>(this);
        }

        /// <summary>
        /// Sets the entry's item; pIsEnergyItem makes it a fuel entry.
        /// </summary>
        public void Init(EBlockType pType, bool pIsEnergyItem)
        {
            Type = pType;
            itemImage.sprite = CConfigBlocks.GetBlockSprite(pType);
            ChangeItemInfo(pIsEnergyItem);
        }

        /// <summary>
        /// Shows the item as a fuel (the energy one piece gives) or as a recipe (the energy one run
        /// needs).
        /// </summary>
        public void ChangeItemInfo(bool pShowEnergy)
        {
            int energy;
            if (pShowEnergy)
            {
                CConfigMelting.meltingEnergy.TryGetValue(Type, out energy);
                infoText.text = "+" + energy;
            }
            else
            {
                CConfigMelting.meltingCombosEnergy.TryGetValue(Type, out energy);
                infoText.text = energy.ToString();
            }
        }

        /// <summary>
        /// pVisible shows or hides the entry, pActive says whether it can be used, and pAlpha is
        /// the opacity it is drawn with.
        /// </summary>
        public void SetActive(bool pVisible, bool pActive, float pAlpha)
        {
            IsActive = pActive;
            gameObject.SetActive(pVisible);
            SetAlpha(GetComponent<Image>(), pAlpha);
            SetAlpha(itemImage, pAlpha);
            SetAlpha(infoText, pAlpha);
        }

        internal static void SetAlpha(Graphic pGraphic, float pAlpha)
        {
            if (pGraphic != null)
            {
                Color color = pGraphic.color;
                color.a = pAlpha;
                pGraphic.color = color;
            }
        }

        /// <summary>
        /// A tap on the entry selects it in the melting manager that lists it.
        /// </summary>
        public void Select()
        {
            CMeltingManager manager = GetComponentInParent<CMeltingManager>();
            if (manager != null)
            {
                manager.OnSelectItem(this);
            }
        }
    }
}
