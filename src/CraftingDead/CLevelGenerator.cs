/*
 * Builds the starting terrain and the editor scene, and stamps stored points of interest into the
 * world. CLevelGenerator's GenerateLevel is an enumerator that yields progress as a percentage. It
 * walks either a square of columns around a centre, asking the chunk generator for each, or a flat
 * area built block by block, loading any column the world already has saved. It also sizes the
 * four border colliders and the editor helpers from the world's extents. CPoiGenerator keeps the
 * stored points of interest in memory and places one block by block at an offset. It also loads an
 * editor map or point of interest into the loaded pieces and saves those pieces as a new point of
 * interest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using CraftingDead;
using UnityEngine;

namespace CraftingDead
{
    public class CLevelGenerator : CMonoBehaviour
    {
        [TooltipAttribute("Kostka oznacujici center editoru"), SerializeField]
        private GameObject editorHelpers;
        [TooltipAttribute("Collider"),SerializeField]
        private GameObject groundCollider;
        [TooltipAttribute("Collider"),SerializeField]
        private BoxCollider northCollider;
        [TooltipAttribute("Collider"), SerializeField]
        private BoxCollider southCollider;
        [TooltipAttribute("Collider"),SerializeField]
        private BoxCollider eastCollider;
        [TooltipAttribute("Collider"),SerializeField]
        private BoxCollider westCollider;


        /// <summary>
        /// Overridden to Plain in Start for both editor modes, whatever the inspector holds.
        /// </summary>
        [TooltipAttribute("Typ generovaneho sveta")]
        [SerializeField]
        private ETerrainType terrainType = ETerrainType.Dynamic;

        private CWorld world;
        /// <summary>
        /// Taken from the recycler in Start; the recycler's later reassignments of its own
        /// generator do not change this reference.
        /// </summary>
        private CChunkGenerator chunkGenerator;

        public int chunksVisibility { get; private set; }

        /// <summary>
        /// Columns per side of the initial square: a visibility of 3 gives 7, and totalChunksCount
        /// gives 49.
        /// </summary>
        public int lineChunksCount
        {
            get { return 2 * chunksVisibility + 1; }
        }

        public int totalChunksCount
        {
            get
            {
                int lineCount = lineChunksCount;
                return lineCount * lineCount;
            }
        }
        public ETerrainType generatorType { get { return terrainType; } }


        private void Awake()
        {
            CAssert.AutoCheck(this);
        }

        private void Start()
        {
            world = CSingleton<CGameController>.Instance.world;
            chunkGenerator = CSingleton<CGameController>.Instance.chunkRecycler.ActualChunkGenerator;
            // Editor modes always get flat terrain; every other mode keeps the serialized type.
            switch (world.GameMode)
            {
                case CCraftingDead.EGameMode.EditorPoi:
                case CCraftingDead.EGameMode.EditorMap:
                    terrainType = ETerrainType.Plain;
                    break;
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
            chunksVisibility = pChunksVisibility;
        }

        /// <summary>
        /// Places each wall one piece beyond the world's max extent, mirrored on the negative side
        /// one block further out, and makes it twice the world size long along the wall. The other
        /// center and size components keep their inspector values. Example: max z 100 with 16-block
        /// pieces puts the north wall at z 116 and the south wall at z -117.
        /// </summary>
        public void ComputeBorders()
        {
            var northPosition = northCollider.center;
            northPosition.z = world.MaxWorldSizeBlocks.z + world.chunkSize;
            northCollider.center = northPosition;
            Vector3 tmp = northCollider.size;
            tmp.x = world.WorldSizeBlocks.x * 2.0f;
            northCollider.size = tmp;

            var southPosition = southCollider.center;
            southPosition.z = -world.MaxWorldSizeBlocks.z - world.chunkSize - 1;
            southCollider.center = southPosition;
            tmp = southCollider.size;
            tmp.x = world.WorldSizeBlocks.x * 2.0f;
            southCollider.size = tmp;

            var eastPosition = eastCollider.center;
            eastPosition.x = world.MaxWorldSizeBlocks.x + world.chunkSize;
            eastCollider.center = eastPosition;
            tmp = eastCollider.size;
            tmp.z = world.WorldSizeBlocks.z * 2.0f;
            eastCollider.size = tmp;

            var westPosition = westCollider.center;
            westPosition.x = -world.MaxWorldSizeBlocks.x - world.chunkSize - 1;
            westCollider.center = westPosition;
            tmp = westCollider.size;
            tmp.z = world.WorldSizeBlocks.z * 2.0f;
            westCollider.size = tmp;
        }

        public void SetEditorHelpers()
        {
            // Outside the two editor modes nothing is changed.
            if (world.GameMode == CCraftingDead.EGameMode.EditorPoi ||
                world.GameMode == CCraftingDead.EGameMode.EditorMap)
            {
                if (!CConfigDebug.Instance.noEditorModeHelpers)
                {
                    editorHelpers.SetActive(true);
                    // The marker sits at EditorMapSize.y - 1, the height where
                    // GeneratePlainVerticalChunks places the top layer of an editor map.
                    editorHelpers.transform.position = new Vector3(0, world.EditorMapSize.y - 1, 0);
                    var wx = world.EditorMapSize.x * 0.2f;
                    var wz = world.EditorMapSize.z * 0.2f;
                    // Children 1 and 2 are stretched along x and z in proportion to the map size,
                    // so the child order of the helper object matters.
                    editorHelpers.transform.GetChild(1).localScale = new Vector3(wx, 0.6f, 0.005f);
                    editorHelpers.transform.GetChild(2).localScale = new Vector3(0.005f, 0.6f, wz);
                }

                if (world.GameMode == CCraftingDead.EGameMode.EditorMap)
                {
                    // 2 * size + 1 counts the columns from -size to size inclusive, divided by 10
                    // for the scale: a size of 20 gives 4.1.
                    groundCollider.transform.localScale = new Vector3(((world.EditorMapSize.x*2)+1)/10.0f, 1, ((world.EditorMapSize.z*2)+1)/10.0f);
                }
            }
        }

        /// <summary>
        /// Runs the chosen generator to its end and forwards each progress value, so a caller can
        /// spread the work over several frames. Editor maps use the world's editor size and blocks,
        /// while other flat worlds use the configured size with ground and grass.
        /// </summary>
        public IEnumerator GenerateLevel(int x, int z, ESource pSource)
        {
            IEnumerator gen = null;

            switch (terrainType)
            {
                case ETerrainType.Plain:
                    if (world.GameMode == CCraftingDead.EGameMode.EditorMap)
                    {
                        gen = GeneratePlainBlocks(true, world.EditorInsideBlock, world.EditorTopBlock);
                    }
                    else
                    {
                        gen = GeneratePlainBlocks();
                    }
                    break;
                case ETerrainType.Dynamic:
                    gen = GenerateDynamicInitialChunks(x, z, pSource);
                    break;
            }

            while (gen.MoveNext())
            {
                yield return gen.Current;
            }
        }

        //Generuje pocatecni chunky

        private IEnumerator GenerateDynamicInitialChunks(int centerX, int centerZ, ESource pSource)
        {
            // Progress is index divided by total / 100, which gives a percentage: a visibility of
            // 2 means 25 columns and a totalChunksF of 0.25, so the yields are 4, 8, up to 100.
            int chunksToMove = lineChunksCount;
            float totalChunksF = (chunksToMove * chunksToMove) / 100.0f;
            int index = 0;
            int limit = CChunk.blockAxisSize * chunksVisibility;
            CPosition3 nearestChunk = CWorld.GetClosestChunkPosition(centerX, 0, centerZ);


            // The square runs from the piece nearest the centre minus visibility pieces to plus
            // visibility pieces, both ends inclusive, on x and z.
            int minX = -limit + nearestChunk.x;
            int maxX = limit + nearestChunk.x;

            int minZ = -limit + nearestChunk.z;
            int maxZ = limit + nearestChunk.z;
            for (int x = minX; x <= maxX; x += CChunk.blockAxisSize)
            {
                for (int z = minZ; z <= maxZ; z += CChunk.blockAxisSize)
                {
                    chunkGenerator.GenerateVerticalChunks(x, z, pSource);
                    // The world's queued piece work is processed after every column, before the
                    // progress is yielded.
                    world.UpdateChunksInQueue();
                    yield return ++index / totalChunksF;
                }
            }
        }



        private IEnumerator GeneratePlainBlocks(bool pCustomSize = false, EBlockType pInsideBlock = EBlockType.Ground, EBlockType pTopBlock = EBlockType.Grass)
        {
            int cPlainWorldSizeX;
            int cPlainWorldSizeZ;
            int groundHeight;

            if (pCustomSize)
            {
                cPlainWorldSizeX = world.EditorMapSize.x;
                cPlainWorldSizeZ = world.EditorMapSize.z;
                groundHeight = world.EditorMapSize.y;
            }
            else
            {
                cPlainWorldSizeX = CConfigTerrain.C_PLAIN_WORLD_SIZE;
                cPlainWorldSizeZ = CConfigTerrain.C_PLAIN_WORLD_SIZE;
                groundHeight = 1;
            }
            // The total is estimated from the x size only and squared for both axes: a size of 64
            // with 16-block pieces gives (4 * 2)^2 / 100 = 0.64.
            float totalChunksF = Mathf.Pow(Mathf.Ceil(cPlainWorldSizeX / (float) CChunk.blockAxisSize) * 2, 2) / 100.0f;
            int index = 0;

            // The column range runs from the piece holding -size to the piece holding size on both
            // axes.
            CPosition3 firstChunkPos = CWorld.GetClosestChunkPosition(-cPlainWorldSizeX, 0, -cPlainWorldSizeZ);
            CPosition3 lastChunkPos = CWorld.GetClosestChunkPosition(cPlainWorldSizeX, 0, cPlainWorldSizeZ);
            for (int x = firstChunkPos.x; x <= lastChunkPos.x; x += CChunk.blockAxisSize)
            {
                for (int z = firstChunkPos.z; z <= lastChunkPos.z; z += CChunk.blockAxisSize)
                {
                    GeneratePlainVerticalChunks(x, z, groundHeight, pCustomSize, pInsideBlock, pTopBlock);
                    yield return ++index / totalChunksF;
                }

            }

        }
        /// <summary>
        /// Builds one flat column of ground and a top layer, clipped to the flat area, unless the
        /// world already holds saved statuses for that column.
        /// </summary>
        public void GeneratePlainVerticalChunks(int pChunkPosX, int pChunkPosZ, int pHeight, bool pCustomSize = false, EBlockType pInsideBlock = EBlockType.Ground, EBlockType pTopBlock = EBlockType.Grass)
        {

            List<GeneratorStatus> statuses;
            // Saved statuses are keyed by piece index, which is the block position divided by the
            // piece size; on a hit the column is loaded from storage and nothing is built.
            if (world.allChunks2D.TryGetValue(new CPosition2(pChunkPosX / CChunk.blockAxisSize, pChunkPosZ / CChunk.blockAxisSize), out statuses))
            {
                CSingleton<CCraftingDead>.Instance.storage.LoadVerticalChunks(pChunkPosX, pChunkPosZ, statuses, world, ESource.InitWorldGenerator, world.SupportBinnarySave, world.CompressionMethod, !world.EditorLoadMap, chunkGenerator);
                return;
            }

            int cPlainWorldSizeX;
            int cPlainWorldSizeZ;
            if (pCustomSize)
            {
                cPlainWorldSizeX = world.EditorMapSize.x;
                cPlainWorldSizeZ = world.EditorMapSize.z;
            }
            else
            {
                cPlainWorldSizeX = CConfigTerrain.C_PLAIN_WORLD_SIZE;
                cPlainWorldSizeZ = CConfigTerrain.C_PLAIN_WORLD_SIZE;
            }

            // Clips to -size..size inclusive, and the max is exclusive, hence the + 1. Example
            // with size 20 and 16-block pieces: the column at 16 builds x 16..20, and the column
            // at -32 builds x -20..-17.
            int minX = pChunkPosX >= -cPlainWorldSizeX ? pChunkPosX : -cPlainWorldSizeX;
            int minZ = pChunkPosZ >= -cPlainWorldSizeZ ? pChunkPosZ : -cPlainWorldSizeZ;
            int maxX = Mathf.Min(pChunkPosX + CChunk.blockAxisSize, cPlainWorldSizeX + 1);
            int maxZ = Mathf.Min(pChunkPosZ + CChunk.blockAxisSize, cPlainWorldSizeZ + 1);

            // After the decrement the value is the top layer's y: a height of 3 puts inside blocks
            // at y 0 and 1 and the top block at y 2, and a height of 1 puts only the top block at
            // y 0.
            pHeight--;

            for (int x = minX; x < maxX; x++)
            {
                for (int z = minZ; z < maxZ; z++)
                {
                    for (var y = 0; y < pHeight; y++)
                    {
                        world.CreateBlock(pInsideBlock, x, y, z, SDirectionInfo.defaultDirection, ESource.InitWorldGenerator, null);
                    }
                    world.CreateBlock(pTopBlock, x, pHeight, z, SDirectionInfo.defaultDirection, ESource.InitWorldGenerator, null);
                }
            }

            // Marks every loaded piece Generated, not only the pieces of this column.
            foreach (KeyValuePair<CPosition3, CChunk> c in world.currentChunks)
            {
                c.Value.SetStatus(GeneratorStatus.Generated);
            }
        }

    }

    public class CPoiGenerator
    {
        private readonly CWorld world;
        /// <summary>
        /// Every point of interest named by the terrain config, loaded once at construction.
        /// </summary>
        private readonly Dictionary<string, CSerializedPoi> poiCache;

        public CPoiGenerator(CWorld pWorld)
        {
            string[] poiNames = CConfigTerrain.GetAllPoiNames();
            world = pWorld;
            poiCache = new Dictionary<string, CSerializedPoi>(poiNames.Length);
            foreach (string poiName in poiNames)
            {
                poiCache[poiName] = CStorage.LoadPoi(poiName);
            }
        }

        public bool GeneratePoi(CWorld pWorld, CPosition3 pBlockPosition, string pPoiName, bool isUnderGround = false)
        {
            SPoiPosInfo posInfo;
            return GeneratePoi(pWorld, pBlockPosition, pPoiName, out posInfo, isUnderGround);
        }


        public bool GeneratePoi(CWorld pWorld, CPosition3 pBlockPosition, string pPoiName, out SPoiPosInfo pPoiInfo, bool isUnderGround = false)
        {
            CSerializedPoi cSerializedPoi;

            // The point-of-interest editor reads from storage on every call, so newly saved edits
            // are used. Other modes use the cache, whose indexer throws for a name it does not
            // hold rather than returning null.
            if (pWorld.GameMode == CCraftingDead.EGameMode.EditorPoi)
            {
                cSerializedPoi = CStorage.LoadPoi(pPoiName);
            }
            else
            {
                cSerializedPoi = poiCache[pPoiName];
            }

            if (cSerializedPoi == null)
            {
                Debug.LogError("POI not found: " + pPoiName);
                pPoiInfo = SPoiPosInfo.empty;
                return false;
            }

            // Entries 0 and 1 of _k are not blocks: their x and z become the limits, and entry 1's
            // y is the bottom used for underground placement. Blocks start at index 2, with their
            // types at the same index in _v.
            pPoiInfo = new SPoiPosInfo(new CPosition2(cSerializedPoi._k[0].x, cSerializedPoi._k[0].z), new CPosition2(cSerializedPoi._k[1].x, cSerializedPoi._k[1].z));
            int bottomPositionY = cSerializedPoi._k[1].y;
            for (int i = 2, l = cSerializedPoi._k.Length; i < l; i++)
            {
                CPosition3 p = cSerializedPoi._k[i];
                p.x += pBlockPosition.x;
                // Underground placement moves the bottom onto pBlockPosition.y: a bottom of -3, a
                // block at y -3 and a target y of 10 give y 10. Otherwise stored y values are
                // simply offset.
                p.y += (isUnderGround) ? pBlockPosition.y - bottomPositionY : pBlockPosition.y;
                p.z += pBlockPosition.z;

                pWorld.CreateBlock(cSerializedPoi._v[i], p, ESource.PoiGenerator);
            }

            return true;
        }

        /// <summary>
        /// Places the point of interest in this generator's world. It returns false when the point
        /// of interest is missing or its limits coincide on both x and z, and in the second case
        /// the blocks have already been placed.
        /// </summary>
        public bool SetPoi(CPosition3 pPosition, string poi, out SPoiPosInfo limits, bool isUnderGround = false)
        {
            if (GeneratePoi(world, pPosition, poi, out limits, isUnderGround))
            {
                if (limits.limitMin.x == limits.limitMax.x && limits.limitMin.y == limits.limitMax.y)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void LoadMap(string pName)
        {
            // All loaded pieces are recycled before the map is read. Saved columns then load
            // through GeneratePlainVerticalChunks, and the others get ground and grass up to the
            // map height.
            CSingleton<CGameController>.Instance.chunkRecycler.RecycleAllChunks();
            CSingleton<CCraftingDead>.Instance.storage.LoadWorld(pName, false);
            int cPlainWorldSizeX = CSingleton<CGameController>.Instance.world.EditorMapSize.x;
            int cPlainWorldSizeZ = CSingleton<CGameController>.Instance.world.EditorMapSize.z;
            int groundHeight = CSingleton<CGameController>.Instance.world.EditorMapSize.y;

            CPosition3 firstChunkPos = CWorld.GetClosestChunkPosition(-cPlainWorldSizeX, 0, -cPlainWorldSizeZ);
            CPosition3 lastChunkPos = CWorld.GetClosestChunkPosition(cPlainWorldSizeX, 0, cPlainWorldSizeZ);
            for (int x = firstChunkPos.x; x <= lastChunkPos.x; x += CChunk.blockAxisSize)
            {
                for (int z = firstChunkPos.z; z <= lastChunkPos.z; z += CChunk.blockAxisSize)
                {
                    // A column the map has not saved is clipped to the map's own size.
                    CSingleton<CGameController>.Instance.levelGenerator.GeneratePlainVerticalChunks(x, z, groundHeight, true);
                }
            }
            CSingleton<CGameController>.Instance.levelGenerator.SetEditorHelpers();
        }
        public void LoadPoi(string pName)
        {
            // The visible area in blocks, -visibility..visibility around the origin.
            int chunkVisibility = CSingleton<CGameController>.Instance.levelGenerator.chunksVisibility * CChunk.blockAxisSize;
            foreach (var chunk in CSingleton<CGameController>.Instance.world.currentChunks)
            {
                CChunk c = chunk.Value;
                // The piece-local columns of this piece inside that area; none for a piece outside.
                int minX = Math.Max(0, -chunkVisibility - c.position.x);
                // Example with 32 blocks of visibility and 16-block pieces: a piece at x -48 gets
                // no columns, a piece at -32 gets all 16, and a piece at 32 gets only its first,
                // so the grass covers -32..32 inclusive.
                int maxX = Math.Min(CChunk.blockAxisSize, chunkVisibility - c.position.x + 1);
                int minZ = Math.Max(0, -chunkVisibility - c.position.z);
                int maxZ = Math.Min(CChunk.blockAxisSize, chunkVisibility - c.position.z + 1);

                for (int x = minX; x < maxX; x++)
                {
                    for (int z = minZ; z < maxZ; z++)
                    {
                        CBlock block = c.GetBlock(x, 0, z, false, false);
                        if (block == null || block.type != EBlockType.Grass)
                        {
                            CSingleton<CGameController>.Instance.world.CreateBlock(EBlockType.Grass, c.position.x + x, 0, c.position.z + z, SDirectionInfo.defaultDirection, ESource.PoiGenerator, null);
                        }
                    }
                }

                // Every block of the piece is then removed, except the bottom layer of pieces at
                // height 0.
                for (var x = 0; x < CChunk.blockAxisSize; x++)
                {
                    for (var z = 0; z < CChunk.blockAxisSize; z++)
                    {
                        for (var y = 0; y < CChunk.blockAxisSize; y++)
                        {
                            if (y == 0)
                            {
                                // Ground needs to be there because of the center
                                if ((int)c.transform.position.y == 0)
                                {
                                    continue;
                                }
                            }
                            CBlock block = c.GetBlock(x, y, z, false, false);
                            if (block != null)
                            {
                                c.RemoveBlock(new CPosition3(x, y, z), ESource.PoiGenerator);
                            }
                        }
                    }
                }
            }

            // Built at the origin with the point's stored offsets, into the area just cleared.
            GeneratePoi(CSingleton<CGameController>.Instance.world, CPosition3.zero, pName);
        }

        /// <summary>
        /// Saves the blocks of the loaded pieces (but the ground at height 0) as the point of interest pName,
        /// which LoadPoi then builds.
        /// </summary>
        public void SavePoi(string pName)
        {
            List<Dictionary<CPosition3, CBlock>> blocks = new List<Dictionary<CPosition3, CBlock>>();
            List<CPosition3> positions = new List<CPosition3>();
            foreach (CChunk c in world.currentChunks.Values)
            {
                // Each piece's blocks by their piece-local position.
                Dictionary<CPosition3, CBlock> chunkBlocks = new Dictionary<CPosition3, CBlock>(new CPosition3Comparer());
                foreach (CBlock[][] plane in c.blocks)
                {
                    foreach (CBlock[] row in plane)
                    {
                        foreach (CBlock block in row)
                        {
                            chunkBlocks.Add(block.localPosition, block);
                        }
                    }
                }
                // The two lists stay parallel: entry i of each belongs to the same piece.
                blocks.Add(chunkBlocks);
                positions.Add(c.position);
            }
            // The editor's Resources folder may not be there yet.
            System.IO.Directory.CreateDirectory(CStorage.savePOIFolderName);
            CSingleton<CCraftingDead>.Instance.storage.SavePoi(new CSerializedPoi(blocks, positions), pName);
        }
    }
}
