using SolvoTix;

namespace CraftingDead
{
	/// <summary>
	/// The menu of a dead player: respawn at the respawn point (the last bed), or watch a rewarded
	/// video for a health pack and go on where he fell.
	/// </summary>
	public class CDeathMenuPopup : CMenuPopupCD
	{
		public void ButtonRespawn()
		{
			CGameController game = CSingleton<CGameController>.Instance;
			game.playerTransform.position = game.world.GetRespawnPosition();
			Revive();
		}

		/// <summary>
		/// Where ads cannot show, nothing happens and the menu stays.
		/// </summary>
		public void ButtonHealth()
		{
			CSingleton<CCraftingDead>.Instance.adController.ShowAdForHealth(Revive);
		}

		/// <summary>
		/// The player gets his full health back and the game goes on.
		/// </summary>
		private void Revive()
		{
			CPlayerManager player = CSingleton<CGameController>.Instance.playerManager;
			player.UpdateHealth(player.damageHandler.MaxHealth, false);
			manager.CloseCurrentMenu();
		}
	}
}
