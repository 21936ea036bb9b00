/*
 * Owns every NPC in the world. It places new ones from a pool after a chain of spawn checks, with
 * types drawn by weighted chance. A ground NPC whose chunk is not visible waits inactive in
 * npcToActivate until OnChunkLoaded turns it on. npcList holds every placed NPC, active or
 * waiting; it feeds the cap, type queries, day and night events, pause and Save. A timed loop adds
 * random NPCs. In survival, the wave manager places enemies at nightfall and thins them out at
 * daybreak. Load rebuilds saved NPCs through the same GenerateNPC path, with the position checks
 * turned off.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Random = UnityEngine.Random;


    public class CNpcManager : CMonoBehaviour
    {
        [SerializeField]
        [Tooltip("Generovat nove NPC po nejakom case")]
        private float spawningTimer = 0;

        [SerializeField]
        [Tooltip("Bloky, na ktorych sa NPC budu generovat")]
        private EBlockType[] spawningBlocks;

        [SerializeField]
        private CPoolControllerBase poolManager = null;

        private List<CNpcBase> npcList;
        private Dictionary<ENpcType, SNpcGeneratorData> npcGeneratorData;
        private MultiValueDictionary<CPosition2, CNpcBase> npcToActivate;
        private List<KeyValuePair<ENpcType, float>> probabilityTable;
        private CWorld world;
        private SerializedNPCs serializedNpcs;
        private CDayController dayController;
        private CEnemyWaveManager waveManager;


        /// <summary>
        /// Builds a new list on each read, keeping the types whose minDaysCount has been reached by
        /// the current day.
        /// </summary>
        private List<KeyValuePair<ENpcType, SNpcGeneratorData>> possibleNpcsToGenerate
        {
            get
            {
                int dayCount = CGameController.Instance.dayController.dayCount;
                var enemies = new List<KeyValuePair<ENpcType, SNpcGeneratorData>>();

                foreach (KeyValuePair<ENpcType, SNpcGeneratorData> npc in npcGeneratorData)
                {
                    if (npc.Value.minDaysCount <= dayCount)
                    {
                        enemies.Add(npc);
                    }
                }

                return enemies;
            }
        }


        private Quaternion randomHorizontalRotation
        {
            // The integer overload of Random.Range gives whole degrees from 0 to 359.
            get { return Quaternion.AngleAxis(Random.Range(0, 360), CVector3.up); }
        }


        private ENpcCategory randomCategory
        {
            get
            {
                switch (world.GameMode)
                {
                    case CCraftingDead.EGameMode.SurvivalMode:
                        // The draw is under 0.2 in two thirds of cases, so survival gives Neutral
                        // about 2 times in 3 and Enemy otherwise.
                        return Random.Range(0f, 0.3f) < 0.2f ? ENpcCategory.Neutral : ENpcCategory.Enemy;

                    case CCraftingDead.EGameMode.CreativeMode:
                        return ENpcCategory.Friendly;

                    default:
                        return ENpcCategory.None;
                }
            }
        }


        private int maxNpcCount
        {
            // The cap is 70% of all chunks, rounded. Example: 100 chunks allow 70 NPCs.
            get { return (int)Math.Min(Math.Round(0.7f * CGameController.Instance.levelGenerator.totalChunksCount), int.MaxValue); }
        }


        private void Awake()
        {
            CAssert.AutoCheck(this);

            world = CGameController.Instance.world;
            npcList = new List<CNpcBase>();

            npcGeneratorData = new Dictionary<ENpcType, SNpcGeneratorData>(CConfigNPC.npcGeneratorData, new ENpcTypeComparer());
            npcToActivate = new MultiValueDictionary<CPosition2, CNpcBase>(new CPosition2Comparer());
            probabilityTable = new List<KeyValuePair<ENpcType, float>>();
            serializedNpcs = new SerializedNPCs().Init();
            dayController = CGameController.Instance.dayController;
            // The pool is initialised here, so no NPC can be taken from it before Awake.
            poolManager.Init();
            waveManager = CConfigNPC.enemyWaveManager;
        }


        public void OnWorldGenerated()
        {
            if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateEnemies)
            {
                return;
            }

            StartCoroutine(SpawningLoop());
        }


        private bool PositionTooCloseToPlayer(CPosition3 pos)
        {
            // Uses a 3D distance, unlike the horizontal checks in GenerateNPC.
            return CVector3.Distance3D(CGameController.Instance.playerTransform.position, pos.ToVector3()) < 8;
        }


        public void IgnorePlayerFor(float pDuration)
        {
            // With no NPCs, nothing is changed and no restore is scheduled.
            if (npcList.Count == 0)
            {
                return;
            }

            SetCanAttackAtPlayerToAllZombies(false);
            // Timer calls StopIgnoringPlayer after pDuration, which sets the flag back on every
            // living enemy.
            this.Timer(StopIgnoringPlayer, pDuration);
        }


        public void StopIgnoringPlayer()
        {
            SetCanAttackAtPlayerToAllZombies(true);
        }


        private void SetCanAttackAtPlayerToAllZombies(bool pValue)
        {
            foreach (CEnemyNpc npc in GetNpcsByType<CEnemyNpc>(true))
            {
                npc.canAttackAtPlayer = pValue;
            }
        }

        private IEnumerator SpawningLoop()
        {
            // A spawningTimer of zero or less turns the loop off.
            if (spawningTimer <= 0)
            {
                yield break;
            }

            while (true)
            {
                yield return new WaitForSeconds(spawningTimer);

                // After the wait, it holds until the game is unpaused, checking once a frame.
                while (CGameController.Instance.paused)
                {
                    yield return null;
                }

                CPosition3 pos = world.randomExistingPositionOnTop;

                // Redraws one position per frame until it lies at least 8 units from the player,
                // so a crowded draw delays the spawn rather than blocking a frame.
                while (PositionTooCloseToPlayer(pos))
                {
                    pos = world.randomExistingPositionOnTop;
                    yield return null;
                }

                GenerateRandomNPC(pos.ToVector3());
            }
        }


        public CNpcBase GenerateRandomNpcOnBlock(int x, int y, int z)
        {
            // Lifts the NPC 0.6 above the given block coordinates. The type check below still
            // tests the block at the truncated y - 1.
            return GenerateRandomNPC(randomCategory, new Vector3(x, y + 0.6f, z));
        }


        public CNpcBase GenerateRandomNPC(Vector3 pPosition, bool pCheckDistances = true, bool pCheckDownBlocks = true, bool pFixHeight = false)
        {
            return GenerateRandomNPC(randomCategory, pPosition, pCheckDistances, pCheckDownBlocks, pFixHeight);
        }


        public CNpcBase GenerateRandomNPC(ENpcCategory pCategory, Vector3 pPosition, bool pCheckDistances = true, bool pCheckDownBlocks = true, bool pFixHeight = false)
        {
            CChunk chunk = world.GetChunkByWorldPosition((CPosition3)pPosition);
            // A position without a chunk uses int.MaxValue as its biome.
            EBiomeType biome = chunk == null ? (EBiomeType)int.MaxValue : chunk.biomeType;

            ENpcType[] possibleNpcTypes;

            // Stops when the config lists no types for this category and biome.
            if (CConfigNPC.GetPossibleNPC(pCategory, biome, out possibleNpcTypes) == false)
            {
                CDebug.LogWarning("Nejsou specifikovane NPC pro biom" + biome);
                return null;
            }
            
            List<KeyValuePair<ENpcType, SNpcGeneratorData>> npcsToGenerate = new List<KeyValuePair<ENpcType, SNpcGeneratorData>>();
            List<KeyValuePair<ENpcType, SNpcGeneratorData>> possibleNpcs = possibleNpcsToGenerate;
            int possibleNpcsCount = possibleNpcs.Count;

            // Keeps the types that are both unlocked by the day count and listed for the biome.
            // The order of possibleNpcs is kept, which sets the order of the weighted draw.
            for (int i = 0; i < possibleNpcsCount; ++i)
            {
                KeyValuePair<ENpcType, SNpcGeneratorData> npc = possibleNpcs[i];

                foreach (ENpcType npcType in possibleNpcTypes)
                {
                    if (npc.Key == npcType)
                    {
                        npcsToGenerate.Add(npc);
                        break;
                    }
                }
            }

            // An empty list makes GetRandomNPC return None, which GenerateNPC rejects with an
            // error.
            ENpcType randomNpcType = GetRandomNPC(npcsToGenerate);
            return GenerateNPC(randomNpcType, pPosition, randomHorizontalRotation, CVector3.zero, pCheckDistances, pCheckDownBlocks, pFixHeight);
        }


        public CNpcBase GenerateNPC(ENpcType pNpcType, Vector3 pPosition, bool pCheckDistances = true, bool pCheckDownBlocks = true, bool pFixHeight = false, bool ignoreConditions = false)
        {
            return GenerateNPC(pNpcType, pPosition, randomHorizontalRotation, CVector3.zero, pCheckDistances, pCheckDownBlocks, pFixHeight, ignoreConditions);
        }



        /// <summary>
        /// Checks run in this order: debug flag, None type, NPC cap, distance to player and bed,
        /// and the block below. The NPC is placed only after all of them pass. It is then either
        /// activated and overlap-checked, or deactivated to wait for its chunk. Either way it
        /// enters npcList unless the overlap check removes it.
        /// </summary>
        private CNpcBase GenerateNPC(
            ENpcType pNpcType,
            Vector3 pPosition,
            Quaternion pRotation,
            Vector3 pVelocity,
            bool pCheckDistances,
            bool pCheckDownBlocks,
            bool pFixHeight,
            bool ignoreConditions = false,
            EMovingState pMovingState = EMovingState.Standing,
            short pHealth = 0,
            short pArmor = 0,
            bool pClimbing = false)
        {
            if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateEnemies && !ignoreConditions)
            {
                return null;
            }

            if (pNpcType == ENpcType.None)
            {
                CDebug.LogError("Cannot generate " + pNpcType);
                return null;
            }

            if (npcList.Count >= maxNpcCount)
            {
                CDebug.LogWarning("Cannot generate new NPC, there is " + npcList.Count + "/" + maxNpcCount + " NPCs in world");
                return null;
            }

            // A warning only; the enemy is still created.
            if (world.GameMode == CCraftingDead.EGameMode.CreativeMode && CConfigNPC.GetCategory(pNpcType) == ENpcCategory.Enemy)
            {
                CDebug.LogWarning("Generating enemy (" + pNpcType + ") in Creative mode!");
            }

            if (pCheckDistances)
            {
                Vector3 viewPortPosition = Camera.main.WorldToViewportPoint(pPosition);
                // A viewport x and y strictly between 0 and 1 with z > 0 means the point is in
                // front of the camera and on screen.
                bool inFrustum = (viewPortPosition.z > 0 && viewPortPosition.x > 0 && viewPortPosition.x < 1 && viewPortPosition.y > 0 && viewPortPosition.y < 1);

                // Only a spawn both seen on screen and within 8 units of the player on x/z is
                // refused; an off-screen one may be closer.
                if (inFrustum && CVector3.Distance2D(pPosition, CGameController.Instance.playerTransform.position) < 8)
                {
                    CDebug.LogWarning("Cannot generate " + pNpcType + ", it will be too close to player");
                    return null;
                }

                CPosition3 bedPosition;

                if (CGameController.Instance.world.TryGetLastBedPosition(out bedPosition) && CVector3.Distance2D(pPosition, bedPosition.ToVector3()) < 8)
                {
                    CDebug.LogWarning("Cannot generate " + pNpcType + ", it will be too close to bed");
                    return null;
                }
            }

            if (pCheckDownBlocks)
            {
                CPosition3 belowPos = (CPosition3)pPosition;
                belowPos.y--;
                CBlock downBlock = world.GetBlock(belowPos, false);

                // The block under the feet must be one of spawningBlocks. Air or any other type
                // fails.
                if (downBlock == null || Array.IndexOf(spawningBlocks, downBlock.type) == -1)
                {
                    if (pFixHeight)
                    {
                        // Searches downward with belowPos.y as the limit, skipping each
                        // unsupported top block. Example: from y 20, if leaves at 15 come back,
                        // the search goes on from 14; grass at 12 then sets pPosition.y to 13. A
                        // null result ends the search with no NPC.
                        while (true)
                        {
                            downBlock = world.GetHighestBlock(belowPos.x, belowPos.z, belowPos.y);

                            if (downBlock == null)
                            {
                                CDebug.LogWarning("Cannot generate " + pNpcType);
                                return null;
                            }

                            if (Array.IndexOf(spawningBlocks, downBlock.type) >= 0)
                            {
                                pPosition.y = downBlock.globalPosition.y + 1;
                                break;
                            }

                            belowPos.y = downBlock.globalPosition.y - 1;
                        }
                    }
                    else
                    {
                        CDebug.LogWarning("Cannot generate " + pNpcType + (downBlock == null ? " on empty space" : " on unsupported block (" + downBlock.type + ")"));
                        return null;
                    }
                }
            }

            // The pool is keyed by the NPC type's integer value.
            CNpcPoolId npcGo = poolManager.Get<CNpcPoolId>((int) pNpcType);
            Transform npcTransform = npcGo.transform;
            npcTransform.position = pPosition;
            npcTransform.rotation = pRotation;
            CNpcBase npc = npcGo.GetComponent<CNpcBase>();
            // Spawn receives the saved or default state. Health and armor default to 0 when the
            // caller does not pass them.
            npc.Spawn(pMovingState, pVelocity, pHealth, pArmor, pClimbing);
            bool isGenerated = true;

            if (npc.typeOfMove == EMovingType.Flying)
            {
                // A flyer is checked only by whether its nearest column has a block height of 0 or
                // more. If it does not, the NPC is deactivated, but isGenerated stays true.
                var xChunk = CWorld.GetClosestChunkCoord(pPosition.x);
                var zChunk = CWorld.GetClosestChunkCoord(pPosition.z);
                
                if (world.GetHighestBlockHeight(xChunk, zChunk) >= 0)
                {
                    isGenerated = OnNpcGenerated(npc);
                }
                else
                {
                    npcGo.gameObject.SetActive(false);
                }
            }
            else
            {
                // The chunk is looked up from the block under the feet, one unit down.
                pPosition.y--;
                CPosition3 chunkPos = CWorld.GetClosestChunkPosition(pPosition);
                CChunk chunk;

                if (world.GetChunkByChunkPosition(chunkPos, out chunk) && chunk.visible)
                {
                    isGenerated = OnNpcGenerated(npc);
                }
                else
                {
                    // The NPC waits under the chunk's x and z. OnChunkLoaded looks it up by the
                    // same key.
                    npcToActivate.Add(new CPosition2(chunkPos.x, chunkPos.z), npc);
                    npcGo.gameObject.SetActive(false);
                }
            }

            if (isGenerated)
            {
                npcList.Add(npc);
                return npc;
            }

            return null;
        }


        private bool OnNpcGenerated(CNpcBase npc)
        {
            // A sweep of zero length along a zero vector tests whether the body already overlaps a
            // non-trigger collider where it stands.
            if (npc.GetComponent<Rigidbody>().SweepTest(CVector3.zero, 0f, QueryTriggerInteraction.Ignore))
            {
                CDebug.LogWarning("Cannot generate " + npc + " in occupied space", npc.gameObject);
                npc.Remove();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Picks a type by weighted chance from the day/night probabilities. Example: weights 1 and
        /// 3 give a max of 4; a draw of 2.5 is not below 1, becomes 1.5, and is below 3, so the
        /// second type wins. An empty list, or all weights 0, returns None.
        /// </summary>
        private ENpcType GetRandomNPC(List<KeyValuePair<ENpcType, SNpcGeneratorData>> pNpcsToGenerate)
        {
            probabilityTable.Clear();
            float max = 0;
            int npcsCount = pNpcsToGenerate.Count;

            for (var i = 0; i < npcsCount; ++i)
            {
                KeyValuePair<ENpcType, SNpcGeneratorData> npc = pNpcsToGenerate[i];
                float probability = npc.Value.GetProbability(dayController.isDay, dayController.dayCount);
                max += probability;
                probabilityTable.Add(new KeyValuePair<ENpcType, float>(npc.Key, probability));
            }

            float rnd = Random.Range(0f, max);
            int tableCount = probabilityTable.Count;

            for (int i = 0; i < tableCount; ++i)
            {
                KeyValuePair<ENpcType, float> pair = probabilityTable[i];

                if (rnd < pair.Value)
                {
                    return pair.Key;
                }
                
                rnd -= pair.Value;
            }

            return ENpcType.None;
        }


        public void RemoveNpcsAtChunk(CPosition3 pChunkPos)
        {
            // chunkPosEx is the far corner of the chunk, one chunk size further along each axis.
            CPosition3 chunkPosEx = new CPosition3(pChunkPos.x + CChunk.blockAxisSize, pChunkPos.y + CChunk.blockAxisSize, pChunkPos.z + CChunk.blockAxisSize);

            // Walks backwards so the indices stay valid if a removal shrinks npcList.
            for (int i = npcList.Count - 1; i >= 0; --i)
            {
                CNpcBase npc = npcList[i];
                Vector3 pos = npc.transform.position;

                // x and z must lie inside the chunk. y needs only to be at or above its base, so
                // NPCs higher up are removed too.
                if (pos.x >= pChunkPos.x && pos.x < chunkPosEx.x && pos.z >= pChunkPos.z && pos.z < chunkPosEx.z && pos.y >= pChunkPos.y)
                {
                    npc.Remove();
                }
            }
        }


        public void OnChunkLoaded(CPosition3 pChunkPos)
        {
            CPosition2 pos2D = new CPosition2(pChunkPos.x, pChunkPos.z);
            HashSet<CNpcBase> waitingNpcs;

            // NPCs waiting on this chunk column are turned on and given the overlap check they
            // skipped when placed.
            if (npcToActivate.TryGetValue(pos2D, out waitingNpcs))
            {
                foreach (CNpcBase npc in waitingNpcs)
                {
                    npc.gameObject.SetActive(true);
                    npcToActivate.Remove(pos2D);
                    OnNpcGenerated(npc);
                }
            }
        }


        public void OnNpcDied(CNpcBase npc)
        {
            // The NPC leaves the list before its object goes back to the pool. This keeps the cap
            // and queries in step with the pool.
            npcList.Remove(npc);
            poolManager.Return(npc.gameObject);
        }


        public void OnDayStart()
        {
            if (world.GameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                return;
            }

            // The wave is thinned before NPCs are told the day has begun.
            waveManager.HideEnemies();
            int npcsCount = npcList.Count;

            for (int i = 0; i < npcsCount; ++i)
            {
                npcList[i].OnDayStart();
            }
        }


        public void OnNightStart()
        {
            if (world.GameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                return;
            }

            // The count is read after the wave spawns, so the new enemies also receive
            // OnNightStart.
            waveManager.SpawnEnemies();
            int npcsCount = npcList.Count;

            for (int i = 0; i < npcsCount; ++i)
            {
                npcList[i].OnNightStart();
            }
        }


        public void OnPause(bool pValue)
        {
            int npcsCount = npcList.Count;

            for (int i = 0; i < npcsCount; ++i)
            {
                npcList[i].Pause(pValue);
            }
        }


        /// <summary>
        /// Yields lazily from the end of the list. The Unity object test skips entries of another
        /// type, and isActive filters when pAliveOnly is set.
        /// </summary>
        public IEnumerable<T> GetNpcsByType<T>(bool pAliveOnly) where T : CNpcBase
        {
            for (int i = npcList.Count - 1; i >= 0; --i)
            {
                T npc = npcList[i] as T;

                if (npc)
                {
                    if (!pAliveOnly || npc.isActive)
                    {
                        yield return npc;
                    }
                }
            }
        }


        public IEnumerable<CNpcBase> GetNpcsByType(ENpcType pType, bool pAliveOnly)
        {
            for (int i = 0; i < npcList.Count; ++i)
            {
                CNpcBase npc = npcList[i];

                if (npc.typeOfNpc == pType)
                {
                    if (!pAliveOnly || npc.isActive)
                    {
                        yield return npc;
                    }
                }
            }
        }



        public void Load(SerializedNPCs pNpcData, int pVersion)
        {
            if (pNpcData == null)
            {
                return;
            }

            int npcCount = pNpcData.npcs.Count;

            for (int i = 0; i < npcCount; ++i)
            {
                CSerializedNPC npc = pNpcData.npcs[i];

                // Files of version 5 or lower are read with a missing type as a zombie.
                if (pVersion <= 5 && npc.type == ENpcType.None)
                {
                    npc.type = ENpcType.Zombie;
                }

                // All placement checks are off, but the debug flag and the NPC cap still apply.
                // The saved state, health, armor and climbing are restored.
                GenerateNPC(npc.type, npc.position, npc.rotation, npc.velocity, false, false, false, false, npc.state, npc.health, npc.armor, npc.climb);
            }
        }


        public SerializedNPCs Save()
        {
            // One SerializedNPCs is reused. Each Save clears it, so an earlier result changes with
            // the next call. Only living NPCs are written, also those waiting for their chunk.
            serializedNpcs.npcs.Clear();
            int npcsCount = npcList.Count;

            for (int i = 0; i < npcsCount; ++i)
            {
                CNpcBase npc = npcList[i];

                if (npc.alive)
                {
                    serializedNpcs.npcs.Add(npc.Save());
                }
            }

            return serializedNpcs;
        }
    }


}
