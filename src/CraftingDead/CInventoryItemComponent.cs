/*
 * A UI inventory slot that shows a block's sprite and amount, tracks whether it sits in the
 * inventory or is equipped, and reports clicks to its parent menu script. Init must run before
 * Select, because Select calls the parent set there. Equality and hashing use only the block type,
 * so two slots holding the same type compare equal.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CInventoryItemComponent : CMonoBehaviour
	{
		[Tooltip("Obrazek polozky")]
		[SerializeField]
		private Image frameImage;

		[Tooltip("Obrazek ohraniceni polozky")]
		[SerializeField]
		private Image itemImage;

		[Tooltip("Pocet kusu polozky")]
		[SerializeField]
		private Text itemAmountText;

		/// <summary>
		/// Shared by every slot: a 20% enlargement used by the selection pulse.
		/// </summary>
		private static Vector3 scaleSize = CVector3.one*1.2f;

		public bool isInInventory;

		public bool isEquiped;

		public CInventoryMenuScript inventoryMenuScript;

		private LTDescr tween;

		public EBlockType type { get; set; }

		public void Init(CInventoryMenuScript pParent, EBlockType pType, int pItemAmount, bool pEquiped = false)
		{
			inventoryMenuScript = pParent;

			type = pType;
			itemImage.sprite = CConfigBlocks.GetBlockSprite(type);

			isInInventory = true;
			isEquiped = pEquiped;

			// A negative amount hides the count. In creative and editor modes the count stays
			// visible but blank, so only survival shows numbers.
			if (pItemAmount < 0)
			{
				itemAmountText.gameObject.SetActive(false);
			}
			else
			{
				itemAmountText.gameObject.SetActive(true);
				switch (CSingleton<CGameController>.Instance.gameMode)
				{
					case CCraftingDead.EGameMode.SurvivalMode:
						itemAmountText.text = pItemAmount.ToString();
						break;
					case CCraftingDead.EGameMode.CreativeMode:
					case CCraftingDead.EGameMode.EditorPoi:
					case CCraftingDead.EGameMode.EditorMap:
						itemAmountText.text = string.Empty;
						break;
				}
			}
		}

		public void Select()
		{
			// The parent is notified even when this component is disabled; only the pulse is
			// skipped.
			inventoryMenuScript.SelectedItem(this);
			if (!enabled)
			{
				return;
			}
			// Cancelling first keeps rapid clicks from overlapping. Each pulse grows to 1.2 in 0.1
			// s, then shrinks back to 1 in 0.1 s.
			if (tween != null)
			{
				tween.cancel();
			}

			tween = LeanTween.scale(gameObject, scaleSize, 0.1f);
			tween.setOnComplete(() => { tween = LeanTween.scale(gameObject, CVector3.one, 0.1f); });
		}

		public void SetFrameImage(Sprite pImage)
		{
			frameImage.sprite = pImage;
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			isInInventory = false;
		}

		public void Equip(bool pValue = true)
		{
			// Equipped slots are hidden from the grid; unequipping shows them again.
			if (pValue)
			{
				gameObject.SetActive(false);
				isEquiped = true;
			}
			else
			{
				gameObject.SetActive(true);
				isEquiped = false;
			}
		}

		public void ChangeAmountText(int pAmount)
		{
			// Zero or negative amounts leave the previous text in place.
			if (pAmount > 0)
			{
				itemAmountText.text = pAmount.ToString();
			}
		}

		public override bool Equals(object obj)
		{
			// If parameter is null return false.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			var slotData = (CInventoryItemComponent) obj;
			return slotData.type == type;
		}

		public override int GetHashCode()
		{
			return type.GetHashCode();
		}
	}
}
