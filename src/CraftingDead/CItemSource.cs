/*
 * One resource or product cell, showing a block sprite and an amount. SetResource fills it,
 * AddAmount adjusts the number shown, and ResetResource restores the default sprite with no text.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CItemSource : CMonoBehaviour
	{
		[SerializeField, Tooltip("Obrazek, ktery se bude nastavovat, pokud neni nastavena surovina/produkt")]
        private Sprite resourceDefaultSprite;

		[SerializeField, Tooltip("Komponenta zobrazujici obrazek suroviny/produktu")]
		private Image sourceIcon;

		[SerializeField, Tooltip("Mnozstvi")]
		private Text sourceAmount;


        private void Awake()
        {
            CAssert.AutoCheck<CItemSource>(this);
        }

		public void SetResource(EBlockType pBlockType, int pAmount)
		{
			// None clears the sprite to null, unlike ResetResource, which shows the default
			// sprite.
			if (pBlockType == EBlockType.None)
			{
				sourceIcon.sprite = null;
				sourceAmount.text = string.Empty;
			}
			else
			{
				sourceIcon.sprite = CConfigBlocks.GetBlockSprite(pBlockType);
				sourceAmount.text = pAmount.ToString();
			}

		}

		public void AddAmount(int pAmount)
		{
			// The current text must be a number. After None or ResetResource the text is empty and
			// int.Parse throws.
			sourceAmount.text = (int.Parse(sourceAmount.text) + pAmount).ToString();
		}

		public void ResetResource()
		{
			sourceIcon.sprite = resourceDefaultSprite;
			sourceAmount.text = string.Empty;
		}
	}
}
