/*
 * Switches an underwater look on the player's view. Each frame it checks the world block at a cell
 * taken from the player's local position. On the frame the player enters or leaves Water01, it
 * sets the overlay image's color and the camera's field of view.
 */
using Ui = UnityEngine.UI;
using UnityEngine;
using SolvoTix;

namespace CraftingDead {

	/// <summary>
	/// Ovdafuje filtry nad hrou (napr. Water filtr)
	/// </summary>
	public class CFilterController : CMonoBehaviour {
		
		[Tooltip("Povinne. Reference na image, ktery bude slouzit jako filtr")]
		[SerializeField]
		private Ui::Image filter;
		
		[Tooltip("Povinne. Kamera hrace")]
		[SerializeField]
		private Camera cam;

		private bool active = true;
		
		Color waterFilter = new Color(0.0f, 0.0f, 1.0f, 0.2f);
		Color normalFilter = new Color(1.0f, 1.0f, 1.0f, 0f);

		private bool isFilterActive;
		private CWorld world;
		private Transform playerTransform;

		
		//
		// Implementace MonoBehaviour
		//

		private void Awake () {
			CAssert.AutoCheck(this);
			world = CSingleton<CGameController>.Instance.world;
			playerTransform = CSingleton<CGameController>.Instance.playerTransform;
		}

		/// <summary>
		/// Clears the overlay's sprite and alpha and turns Update back on. isFilterActive and the
		/// camera's field of view are left as they were.
		/// </summary>
		public void Reset () {
			filter.sprite = null;
			var col = filter.color;
			col.a = 0f;
			filter.color = col;
			active = true;
		}

		private void Update () {
			if (!active) return;
			var block = world.GetBlock(((CPosition3) playerTransform.localPosition).Append(0, 1, 0));
			// isFilterActive makes the color and field-of-view writes happen only on the frame the
			// player enters or leaves water, not every frame.
			if (!isFilterActive) {
				if (block != null && block.type == EBlockType.Water01) {
					filter.color = waterFilter;
					cam.fieldOfView = 90f;
					isFilterActive = true;
				}
			} else {
				if (block == null || block.type != EBlockType.Water01) {
					filter.color = normalFilter;
					cam.fieldOfView = 85f;
					isFilterActive = false;
				}
			}
		}

	}

}
