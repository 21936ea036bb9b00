/*
 * Keeps the loaded world pieces centred on the player and reuses retired pieces instead of
 * creating new ones. CChunkRecycler's Update compares the player's current piece with the last one
 * handled. A move on x or z, or a changed visibility, queues pieces that fell out of range and
 * generates the columns around the player. A vertical move generates only the player's column and
 * its neighbours, and a frame with no change recycles a few queued pieces. ReceiveNewChunk hands
 * out pooled pieces and registers them in the world, and CDynamicTerrainGenerator turns a block
 * column into a height from noise plus a sine wave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using Random = System.Random;

namespace CraftingDead
{
    public class CChunkRecycler : CMonoBehaviour
    {
        private Transform playerTransform;
        private CWorld world;
        private Queue<CChunk> chunksQueue;
        /// <summary>
        /// Pieces found out of range on a horizontal move; RemoveOldChunks drains them a few per
        /// quiet frame and tests each again.
        /// </summary>
        private HashQueue<CChunk> chunksToRemove;

        private CPosition3 oldChunkPosition;
        /// <summary>
        /// Distance in blocks on x or z past which a piece is recycled; SetChunkVisibility sets it
        /// one piece beyond the visibility.
        /// </summary>
        public int lastVisibleChunkPos;
        /// <summary>
        /// Makes the next Update take the horizontal path once, even if the player has not moved,
        /// so the new range is queued and generated.
        /// </summary>
        private bool chunksVisibilityChanged;

        /// <summary>
        /// Piece offsets within the visibility range, scaled by the piece size in
        /// CreateNewChunksHorizontal; null until SetChunkVisibility runs.
        /// </summary>
        private CPosition2[] nearPositions;
        private CPosition2[] oneUnitPositions;

        /// <summary>
        /// Reassigned for every generated column from the biome at that column, so it holds the
        /// most recently used generator.
        /// </summary>
        public CChunkGenerator actualChunkGenerator;

        public int chunksVisibility { get; private set; }

        public CChunkGenerator ActualChunkGenerator
        {
            get { return actualChunkGenerator; }
        }
        public int UnusedChunks
        {
            get { return chunksQueue.Count; }
        }

        public CBiomeController biomeController;


        /// <summary>
        /// Reads the world and player transform from CGameController, so both must be set before
        /// this Awake runs; the first generator comes from the biome at the player's x and z, using
        /// the debug biome if one is set and Field otherwise.
        /// </summary>
        private void Awake()
        {
            world = CSingleton<CGameController>.Instance.world;
            playerTransform = CSingleton<CGameController>.Instance.playerTransform;
            chunksQueue = new Queue<CChunk>();
            biomeController = new CBiomeController();
            chunksToRemove = new HashQueue<CChunk>();
            oneUnitPositions = CUtility.GetNearPositionsToRange(CPosition2.zero, 1);
            actualChunkGenerator = biomeController.Init(new CPosition2(playerTransform.position.x, playerTransform.position.z), 15, (CConfigDebug.Instance.biome != EBiomeType.Invalid ? CConfigDebug.Instance.biome : EBiomeType.Field), CConfigTerrain.CHANCE_TO_BIOTOP_CHANGE);
            CAssert.AutoCheck(this);
            
        }

        public void PreinstantiateChunks(int pChunksCount)
        {
            for (int i = 0; i < pChunksCount; i++)
            {
                AddChunkToPool(world.CreateNewChunk());
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
            chunksVisibility = pChunksVisibility;
            // Example: a visibility of 2 with 16-block pieces gives (2 + 1) * 16 = 48 blocks.
            lastVisibleChunkPos = (pChunksVisibility + 1)*CChunk.blockAxisSize;

            chunksVisibilityChanged = true;

            nearPositions = CUtility.GetNearPositionsToRange(CPosition2.zero, chunksVisibility);
        }


        public void OnDynamicWorldGenerated()
        {
            Vector3 playerPosition = playerTransform.position;
            // The player's starting piece becomes the reference for Update; enabling the component
            // lets Unity start calling Update.
            oldChunkPosition = CWorld.GetClosestChunkPosition(new CPosition3((int) playerPosition.x, (int) playerPosition.y, (int) playerPosition.z));
            PreinstantiateChunks(20);

            enabled = true;
        }

        public CChunk ReceiveNewChunk(CPosition3 pPosition)
        {
            // Bounds are in blocks and inclusive; outside them null is returned and nothing is
            // taken from the pool or registered.
            if (pPosition.x < world.MinWorldSizeBlocks.x || pPosition.x > world.MaxWorldSizeBlocks.x ||
                pPosition.y < world.MinWorldSizeBlocks.y || pPosition.y > world.MaxWorldSizeBlocks.y ||
                pPosition.z < world.MinWorldSizeBlocks.z || pPosition.z > world.MaxWorldSizeBlocks.z)
            {
                return null;
            }

            CChunk newChunk = chunksQueue.Count > 0 ? chunksQueue.Dequeue() : world.CreateNewChunk();
            newChunk.Init(pPosition);
            // A chunk loaded from disk or filled by a neighbour's tree is of its region's biome; a
            // generator sets its own.
            newChunk.biomeType = biomeController.GetBiomeFromPosition(new CPosition2(pPosition.x, pPosition.z));
            // The key is the piece index, not the block position: with 16-block pieces, (32, 0,
            // -48) becomes (2, 0, -3).
            pPosition.x /= world.chunkSize;
            pPosition.y /= world.chunkSize;
            pPosition.z /= world.chunkSize;
            world.currentChunks.Add(pPosition, newChunk);

            return newChunk;
        }

        /// <summary>
        /// Like the other overload, but pGeneratedNew reports whether the pool was empty and a
        /// piece was created; out of bounds gives null and false.
        /// </summary>
        public void ReceiveNewChunk(CPosition3 pPosition, out CChunk pChunk, out bool pGeneratedNew)
        {
            if (pPosition.x < world.MinWorldSizeBlocks.x || pPosition.x > world.MaxWorldSizeBlocks.x ||
                pPosition.y < world.MinWorldSizeBlocks.y || pPosition.y > world.MaxWorldSizeBlocks.y ||
                pPosition.z < world.MinWorldSizeBlocks.z || pPosition.z > world.MaxWorldSizeBlocks.z)
            {
                pChunk = null;
                pGeneratedNew = false;
                return;
            }

            pGeneratedNew = chunksQueue.Count == 0;
            pChunk = pGeneratedNew ? world.CreateNewChunk() : chunksQueue.Dequeue();
            pChunk.Init(pPosition);
            pChunk.biomeType = biomeController.GetBiomeFromPosition(new CPosition2(pPosition.x, pPosition.z));
            pPosition.x /= world.chunkSize;
            pPosition.y /= world.chunkSize;
            pPosition.z /= world.chunkSize;
            world.currentChunks.Add(pPosition, pChunk);
        }

        void Update()
        {
            CPosition3 newChunkPosition = CWorld.GetClosestChunkPosition(playerTransform.position);
            // The music and the weather follow the biome the player stands in.
            EBiomeType biome = biomeController.GetBiomeFromPosition(new CPosition2(playerTransform.position.x, playerTransform.position.z));
            CGameController.Instance.dayController.SetBiome(biome);
            CGameController.Instance.weatherController.CheckWeatherParticles(biome);

            // This branch takes precedence and stores the new position with its y, so a
            // simultaneous vertical move does not also run the vertical path.
            if (newChunkPosition.x != oldChunkPosition.x || newChunkPosition.z != oldChunkPosition.z || chunksVisibilityChanged)
            {
                chunksVisibilityChanged = false;
                oldChunkPosition = newChunkPosition;
                AddOldChunksToQueue(newChunkPosition);
                CreateNewChunksHorizontal(newChunkPosition);
            }
            else if (newChunkPosition.y != oldChunkPosition.y)
            {
                oldChunkPosition = newChunkPosition;
                // Nothing is queued for removal here, since the range test looks only at x and z.
                CreateNewChunksVertical(newChunkPosition);
            }
            else
            {
                RemoveOldChunks(newChunkPosition);
            }
        }

        void AddOldChunksToQueue(CPosition3 pChunkPosition)
        {
            CChunk chunk;
            foreach (KeyValuePair<CPosition3, CChunk> pair in world.currentChunks)
            {
                chunk = pair.Value;
                // Only x and z distances count; a piece at any height is kept.
                if (chunk.position.x - pChunkPosition.x > lastVisibleChunkPos ||
                    chunk.position.x - pChunkPosition.x < -lastVisibleChunkPos ||
                    chunk.position.z - pChunkPosition.z > lastVisibleChunkPos ||
                    chunk.position.z - pChunkPosition.z < -lastVisibleChunkPos)
                {
                    chunksToRemove.Enqueue(chunk);
                }
            }
        }

        void RemoveOldChunks(CPosition3 pChunkPosition)
        {
            // At most three pieces are recycled per call; a piece back in range is dequeued
            // without being recycled or counted.
            int safetyCounter = 3;

            while (chunksToRemove.Count > 0 && safetyCounter > 0)
            {
                CChunk chunk = chunksToRemove.Dequeue();
                if (chunk.position.x - pChunkPosition.x > lastVisibleChunkPos ||
                    chunk.position.x - pChunkPosition.x < -lastVisibleChunkPos ||
                    chunk.position.z - pChunkPosition.z > lastVisibleChunkPos ||
                    chunk.position.z - pChunkPosition.z < -lastVisibleChunkPos)
                {
                    RecycleChunk(chunk);
                    safetyCounter--;
                }
            }
        }

        public void RecycleAllChunks()
        {
            // Every current piece is copied into the queue first and then drained in full, with no
            // per-frame limit.
            chunksToRemove.Clear();
            foreach (var pair in world.currentChunks)
            {
                chunksToRemove.Enqueue(pair.Value);
            }

            while (chunksToRemove.Count > 0)
            {
                RecycleChunk(chunksToRemove.Dequeue());
            }
        }

        public void RecycleChunk(CChunk pChunk)
        {
            // A piece that is still loading, waiting to save or saving stays in place, unless the
            // debug read-only setting is on.
            if (pChunk.needsToLoad || pChunk.saveState == CChunk.SaveState.WantsToSave || pChunk.saveState == CChunk.SaveState.Saving)
            {
                if (CConfigDebug.Instance.readOnly == false)
                {
                    return;
                }
            }

            world.RemoveChunk(pChunk);
        }

        public void AddChunkToPool(CChunk pChunk)
        {
            chunksQueue.Enqueue(pChunk);
        }

        void CreateNewChunksHorizontal(CPosition3 chunkPosition)
        {
            // Starting at 1 leaves out the first offset, as the vertical path does after
            // generating the player's own column.
            for (int i = 1; i < nearPositions.Length; i++)
            {
                CPosition2 p = nearPositions[i];
                // Offset (-1, 2) around the piece at (64, y, 32) with 16-block pieces gives
                // columns at x 48 and z 64; p.y carries z.
                p.x = (p.x) * CChunk.blockAxisSize + chunkPosition.x;
                p.y = (p.y) * CChunk.blockAxisSize + chunkPosition.z;

                actualChunkGenerator = biomeController.GetRandomGenerator(p);
                actualChunkGenerator.GenerateVerticalChunks(p.x, p.y, ESource.ChunkRecycler);
            }
        }

        void CreateNewChunksVertical(CPosition3 chunkPosition)
        {
            // The player's own column uses the generator of its own biome.
            actualChunkGenerator = biomeController.GetRandomGenerator(new CPosition2(chunkPosition.x, chunkPosition.z));
            actualChunkGenerator.GenerateVerticalChunks(chunkPosition.x, chunkPosition.z, ESource.ChunkRecycler);
            for (int i = 1; i < oneUnitPositions.Length; i++)
            {
                CPosition2 p = oneUnitPositions[i];
                p.x = (p.x) * CChunk.blockAxisSize + chunkPosition.x;
                p.y = (p.y) * CChunk.blockAxisSize + chunkPosition.z;

                actualChunkGenerator = biomeController.GetRandomGenerator(p);
                actualChunkGenerator.GenerateVerticalChunks( p.x, p.y, ESource.ChunkRecycler);

            }
        }
    }

    public class CDynamicTerrainGenerator
    {
        /// <summary>
        /// Noise scale per block; smaller values give broader hills.
        /// </summary>
        private const float SIMPLEX_SCALE = 0.0025f;
        /// <summary>
        /// Scale of the sine term along x + z, which adds diagonal waves.
        /// </summary>
        private const float SIN_SCALE = 0.008f;

        private readonly int minHeight;
        private readonly int heightDifference;

        public CDynamicTerrainGenerator(int pMinHeight, int pMaxHeight, int pSeed = 0)
        {
            minHeight = pMinHeight;
            heightDifference = pMaxHeight - pMinHeight;
            Seed = pSeed;
        }

        /// <summary>
        /// Reads and writes SimplexNoise's shared seed, so constructing another generator changes
        /// the seed for every instance.
        /// </summary>
        public int Seed
        {
            get { return SimplexNoise.Seed; }
            set { SimplexNoise.Seed = value; }
        }


        /// <summary>
        /// If the noise stays within -1..1 like the sine, the sum plus 2 lies in 0..4 and dividing
        /// by 4 maps it onto minHeight..maxHeight. Example: min 10, max 50, noise 0 and x + z = 0
        /// give (0 + 0 + 2) / 4 * 40 + 10 = 30. Math.Abs mirrors the noise across both axes, so (x,
        /// z) and (-x, z) share the noise term.
        /// </summary>
        public int GetRandomHeight(int pX, int pZ)
        {
            return (int)((SimplexNoise.Generate(Math.Abs(pX * SIMPLEX_SCALE), Math.Abs(pZ * SIMPLEX_SCALE)) +
                 (float)Math.Sin((pX + pZ) * SIN_SCALE) + 2) / 4f * heightDifference + minHeight);
        }
    }


}
