/*
 * Autosaves the world, the player and the NPCs at a fixed interval during play. Update runs a
 * state machine: while Waiting it counts the interval down. It then spends one frame each on the
 * world, player and NPC saves before waiting again. StartTimer arms and enables the component, and
 * StopTimer disables it.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CAutosaveController : CMonoBehaviour {

        /// <summary>
        /// Seconds between autosaves, counted down by Time.deltaTime.
        /// </summary>
        [SerializeField,Tooltip("Po akom case sa hra bude ukladat")]
        private float autoSaveTimer;

        private float timer;
        private ESavingState savingState;
        private CStorage storage;
        private CWorld world;

        public CAutosaveController() {
        }

        private enum ESavingState {
            None,
            Waiting,
            World,
            Player,
            NPCs
        }

        private void Awake() {
            storage = CSingleton<CCraftingDead>.Instance.storage;
            world = CSingleton<CGameController>.Instance.world;
        }

        public void StartTimer() {
            // Editor modes never autosave; the call leaves the state unchanged.
            if (world.GameMode == CCraftingDead.EGameMode.EditorMap || world.GameMode == CCraftingDead.EGameMode.EditorPoi) {
                return;
            }
            timer = autoSaveTimer;
            savingState = ESavingState.Waiting;
            enabled = true;
        }

        public void StopTimer() {
            timer = 0;
            savingState = ESavingState.None;
            enabled = false;
        }

		private void Update() {
			switch (savingState) {
				case ESavingState.None:
					break;
				case ESavingState.Waiting:
					// Time spent paused does not count toward the interval.
					if (CSingleton<CGameController>.Instance.paused) {
						break;
					}
					timer -= Time.deltaTime;
					if (timer <= 0) {
						timer = autoSaveTimer;
						savingState = ESavingState.World;
					}
					break;
				case ESavingState.World:
					storage.SaveWorld(world, world.EditorLoadMap == false, true, true);
					savingState = ESavingState.Player;
					break;
				case ESavingState.Player:
					// In first person view the player is saved only when grounded; otherwise this
					// round skips the player but still saves the NPCs.
					if (world.GameMode != CCraftingDead.EGameMode.FirstPersonView ||
					   CSingleton<CGameController>.Instance.firstPersonController.isGrounded) {
						storage.SavePlayer(world.worldName, world.EditorLoadMap == false, true, true);
					}
					savingState = ESavingState.NPCs;
					break;
				case ESavingState.NPCs:
					storage.SaveNPCs(world.worldName, world.EditorLoadMap == false, true, true);
					savingState = ESavingState.Waiting;
					break;
			}
		}
    }
}
