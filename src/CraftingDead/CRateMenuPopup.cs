/*
 * The rate-us popup. Rate logs the store visit and the close, closes the menu, then opens the
 * store page. Later and Escape only log the close.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CRateMenuPopup : CMenuPopupCD
	{
		public void ButtonRate()
		{
			CSingleton<CCraftingDead>.Instance.LogRateUsDialogGoStore(GetMenuString());
			CSingleton<CCraftingDead>.Instance.LogRateUsDialogClose(GetMenuString());
			manager.CloseCurrentMenu();
			Application.OpenURL(CSolvoTix.GetGooglePlayURL());
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
				ButtonLater();
		}

		public void ButtonLater()
		{
			CSingleton<CCraftingDead>.Instance.LogRateUsDialogClose(GetMenuString());
			manager.CloseCurrentMenu();
		}
	}
}
