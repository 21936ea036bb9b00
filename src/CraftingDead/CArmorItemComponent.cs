/*
 * A single armor slot in the armor menu. Init fills it with an item type's sprite and count, and
 * Reset empties it back to the default icon and type None. Select reports the slot to its
 * CArmorManager and plays a short scale-up-and-back pulse. Equality and hashing depend only on
 * Type, so two slots holding the same type compare equal.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CArmorItemComponent : CMonoBehaviour
	{
		[SerializeField, Tooltip("Obrazek polozky")]
		private Image frameImage;

		[SerializeField, Tooltip("Obrazek ohraniceni polozky")]
		private Image itemImage;

		[SerializeField, Tooltip("Defaultni ikona pokud zadny predmet oblecen")]
		private Sprite defaultIcon;

		[SerializeField, Tooltip("Pocet kusu polozky")]
		private Text itemAmountText;

		[SerializeField, CanBeNull, Tooltip("Reference na rodicovsky skript")]
		private CArmorManager armorManager;


		private static Vector3 scaleSize = CVector3.one * 1.2f;
		private LTDescr tween;


		public EBlockType Type;
		public bool IsEquiped;


		private void Awake()
		{
			CAssert.AutoCheck<CArmorItemComponent>(this);
		}

		public void Init(CArmorManager pParent, EBlockType pType, int pItemAmount)
		{
			armorManager = pParent;
			Type = pType;
			itemImage.sprite = CConfigBlocks.GetBlockSprite(Type);
			
			// A negative amount hides the count label, so a caller can show the icon without any
			// number.
			if (pItemAmount < 0)
				itemAmountText.gameObject.SetActive(false);
			else
			{
				itemAmountText.gameObject.SetActive(true);
				// Only survival mode shows the count. Creative and both editor modes show the
				// label with empty text.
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
			if (armorManager != null)
			{
				armorManager.SelectedItem(this);
				// The manager is notified before the pulse check, so selecting a disabled slot or
				// an empty (None) slot still reaches SelectedItem but skips the animation.
				if (enabled && Type != EBlockType.None)
				{
					// Cancelling the running tween stops two scale animations fighting when the
					// slot is clicked twice within 0.2 s. The completion callback stores the
					// shrink tween too, so a later click can cancel that as well.
					if (tween != null)
						tween.cancel();
					tween = LeanTween.scale(gameObject, scaleSize, 0.1f);
					tween.setOnComplete(() => tween = LeanTween.scale(gameObject, CVector3.one, 0.1f));
				}
			}
			else
				CDebug.LogWarning("Prefab v armor menu nema prirazeni armor manager!");
		}

		public void Reset()
		{
			itemAmountText.text = string.Empty;
			itemImage.sprite = defaultIcon;
			Type = EBlockType.None;
		}

		public void SetFrameImage(Sprite pImage)
		{
			frameImage.sprite = pImage;
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void ChangeAmountText(int pAmount)
		{
			// A zero or negative amount leaves the old text in place. Callers that remove the last
			// piece reset or destroy the slot instead.
			if (pAmount > 0)
				itemAmountText.text = pAmount.ToString();
		}

		/// <summary>
		/// Slots compare by Type alone, matching GetHashCode below. Any two empty slots (None) are
		/// therefore equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			CArmorItemComponent other = (CArmorItemComponent) obj;
			return other.Type == Type;
		}

		public override int GetHashCode()
		{
			return Type.GetHashCode();
		}
	}
}
