/*
 * Keeps how many enemies each day number brings and acts on that count when day and night change.
 * SpawnEnemies, called by the NPC manager at nightfall, places that count on the ground around the
 * player and sets each enemy following. HideEnemies, called at daybreak, calls off enemies still
 * following or attacking. It then removes as many idle enemies as the previous day number lists,
 * starting with the farthest from the player. A day with no entry counts as zero.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System.Collections.Generic;
    using UnityEngine;


    public class CEnemyWaveManager
    {
        /// <summary>
        /// Maps a day number to an enemy count. Add throws on a repeated day, as Dictionary.Add
        /// does.
        /// </summary>
        private readonly Dictionary<int, int> waves = new Dictionary<int, int>(new IntDictionaryComparer());


        public float MinDistanceFromPlayer { get; set; }


        public int GetEnemyCount(int pDay)
        {
            int count;
            // For an unlisted day, TryGetValue leaves count at 0, which both wave methods treat as
            // no wave.
            waves.TryGetValue(pDay, out count);
            return count;
        }


        public void Add(int pDay, int pCount)
        {
            waves.Add(pDay, pCount);
        }


        public void SpawnEnemies()
        {
            if (CGameController.IsNull)
            {
                return;
            }
            
            int enemiesAtDay = GetEnemyCount(CGameController.Instance.dayController.dayCount);
            
            CDebug.Log("CEnemyWaveManager: generate " + enemiesAtDay + " enemies:");

            if (enemiesAtDay == 0)
            {
                return;
            }

            CWorld world = CGameController.Instance.world;

            Vector3 playerPosition = CGameController.Instance.playerTransform.position;
            // One distance is drawn for the whole wave, from MinDistanceFromPlayer up to the
            // visible radius in blocks. Every enemy lands on one circle around the player, at
            // different angles. Example: with chunksVisibility 4 and blockAxisSize 16, the cap is
            // 64.
            float distance = Random.Range(MinDistanceFromPlayer, CGameController.Instance.chunkRecycler.chunksVisibility * CChunk.blockAxisSize);

            int misses = 0;
            for (int i = 0; i < enemiesAtDay; ++i)
            {
                Vector2 direction = Random.insideUnitCircle.normalized;
                Vector3 position = playerPosition;
                position.x += direction.x * distance;
                position.z += direction.y * distance;

                CBlock block = world.GetHighestBlock((int) position.x, (int) position.z);

                if (block == null)
                {
                    CDebug.LogWarning("CEnemyWaveManager: Position " + position + " is out of world");
                    // A point outside the world does not use up a slot; the same index is retried
                    // with a new direction at the same distance, ten times an enemy at most.
                    if (++misses < 10 * enemiesAtDay) --i;
                    continue;
                }

                // The enemy stands on top of the highest block in its column.
                position.y = block.globalPosition.y + 1;

                // Distance checks are off, and the block-below check is on with height fixing. A
                // null result, for example at the NPC cap, is skipped and still uses up its slot.
                CEnemyNpc enemy = CGameController.Instance.npcManager.GenerateRandomNPC(ENpcCategory.Enemy, position, false, true, true) as CEnemyNpc;

                if (enemy)
                {
                    enemy.StartFollowPlayer();
                }
            }
        }


        public void HideEnemies()
        {
            if (CGameController.IsNull)
            {
                return;
            }

            // Uses the count listed for the previous day number, dayCount - 1.
            int enemiesAtDay = GetEnemyCount(CGameController.Instance.dayController.dayCount - 1);
            List<CEnemyNpc> idleNpcs = null;

            foreach (CEnemyNpc npc in CGameController.Instance.npcManager.GetNpcsByType<CEnemyNpc>(true))
            {
                switch (npc.movingState)
                {
                    case EMovingState.Following:
                        CDebug.Log("CEnemyWaveManager: stop following player: " + npc, npc.gameObject);
                        npc.StopFollowingPlayer();
                        npc.LookAtPlayer(true);
                        npc.SetMovingState(EMovingState.Walking);
                        break;

                    case EMovingState.Attacking:
                        CDebug.Log("CEnemyWaveManager: stop attacking: " + npc, npc.gameObject);
                        npc.StopAttacking(true);
                        break;

                    default:
                        // Idle enemies are collected only when there is a count to remove.
                        if (enemiesAtDay > 0)
                        {
                            if (idleNpcs == null)
                            {
                                idleNpcs = new List<CEnemyNpc>();
                            }

                            idleNpcs.Add(npc);
                        }

                        break;
                }
            }

            if (idleNpcs != null)
            {
                // The list is sorted nearest first by x/z distance, and the loop walks from the
                // end, so the farthest go first. enemiesAtDay-- ends the loop after that many
                // removals. Example: with 5 idle enemies and a count of 3, the three farthest are
                // removed.
                idleNpcs.Sort(new NearNpcComparer(CGameController.Instance.playerTransform.position));

                for (int i = idleNpcs.Count - 1; i >= 0; --i)
                {
                    if (enemiesAtDay-- == 0)
                    {
                        break;
                    }

                    CEnemyNpc enemy = idleNpcs[i];
                    CDebug.Log("CEnemyWaveManager: remove: " + enemy, enemy.gameObject);
                    enemy.Remove();
                }
            }
        }


        private class NearNpcComparer : IComparer<CEnemyNpc>
        {
            private Vector3 playerPosition;

            public NearNpcComparer(Vector3 pPlayerPosition)
            {
                playerPosition = pPlayerPosition;
            }

            public int Compare(CEnemyNpc x, CEnemyNpc y)
            {
                float fromX = CVector3.Distance2D(x.transform.position, playerPosition);
                float fromY = CVector3.Distance2D(y.transform.position, playerPosition);
                return fromX.CompareTo(fromY);

            }
        }
    }


}
