using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A 10x10x10 piece of the world: its block cells, generator state, render and collider meshes,
    /// lights and save file. Pieces are pooled: Init gives one a place in the world, Disable
    /// empties it for reuse.
    /// </summary>
    public class CChunk : CMonoBehaviour
    {
        /// <summary>
        /// Blocks along each edge of a chunk.
        /// </summary>
        public const int blockAxisSize = 10;

        private const int C_BLOCKS_IN_CHUNK = blockAxisSize * blockAxisSize * blockAxisSize;

        /// <summary>
        /// Where the chunk is with its save file: Saved (nothing to write), WantsToSave (queued in
        /// the world's chunksToSave) or Saving (written now, maybe on a worker thread).
        /// </summary>
        public enum SaveState
        {
            Saved,
            WantsToSave,
            Saving
        }

        /// <summary>
        /// The six loaded chunks next to this one, refreshed before each mesh build; a has flag is
        /// false where no chunk is loaded, and faces on that side are then drawn.
        /// </summary>
        public struct SNeighbours
        {
            public bool hasRight;
            public bool hasLeft;
            public bool hasUp;
            public bool hasDown;
            public bool hasForward;
            public bool hasBack;

            public CChunk right;
            public CChunk left;
            public CChunk up;
            public CChunk down;
            public CChunk forward;
            public CChunk back;
        }

        /// <summary>
        /// One build buffer for every chunk; meshes are only built on the main thread.
        /// </summary>
        private static CMeshData sharedMeshData;

        /// <summary>
        /// Solid and transparent streams joined into the one render mesh (transparent second).
        /// </summary>
        private static readonly List<Vector3> joinedVertices = new List<Vector3>();
        private static readonly List<Vector2> joinedUVs = new List<Vector2>();
        private static readonly List<Vector2> joinedLightUVs = new List<Vector2>();
        private static readonly List<int> joinedTransparentTriangles = new List<int>();

        /// <summary>
        /// Cells by local x, y, z; every cell holds a CBlock, an empty one has type None.
        /// </summary>
        public CBlock[][][] blocks;

        public SNeighbours neighbours;

        /// <summary>
        /// World position of local block (0,0,0); a multiple of 10 on each axis.
        /// </summary>
        public CPosition3 position { get; private set; }

        /// <summary>
        /// Cells that are not None.
        /// </summary>
        public int blocksCount { get; private set; }

        public bool empty { get { return blocksCount == 0; } }
        public bool full { get { return blocksCount == C_BLOCKS_IN_CHUNK; } }

        /// <summary>
        /// The generator has finished this chunk (status Generated).
        /// </summary>
        public bool processed { get; private set; }

        /// <summary>
        /// A stand-in for buried, not yet generated ground: no blocks, one solid box over the whole
        /// chunk. It ends with the first block set into the chunk.
        /// </summary>
        public bool notCreated { get; private set; }

        /// <summary>
        /// The mesh has been built since Init, so NPCs may stand on the chunk.
        /// </summary>
        public bool visible { get; private set; }

        /// <summary>
        /// The saved blocks are still to be read from disk; saving waits until they are.
        /// </summary>
        public bool needsToLoad { get; set; }

        /// <summary>
        /// Height of the point of interest anchor above the chunk floor, -1 when the chunk has none.
        /// </summary>
        public short poiY { get; set; }

        public EBiomeType biomeType { get; set; }

        /// <summary>
        /// Set by the save thread as well, hence volatile.
        /// </summary>
        private volatile SaveState currentSaveState;
        private readonly object saveStateLock = new object();
        private int savesQueued;
        public SaveState saveState
        {
            get { return currentSaveState; }
            // The save thread's Saved only ends the last save queued, still Saving; a change queued meanwhile (WantsToSave) stays queued.
            set { lock (saveStateLock) { savesQueued += value == SaveState.Saving ? 1 : value == SaveState.Saved ? -1 : 0; if (value != SaveState.Saved || (currentSaveState == SaveState.Saving && savesQueued == 0)) currentSaveState = value; } }
        }

        /// <summary>
        /// File name of the chunk in the world folder, from its block origin: chunk_X,Y,Z.
        /// </summary>
        public string saveFileName
        {
            get { return "chunk_" + position.x + "," + position.y + "," + position.z; }
        }

        /// <summary>
        /// A random column of the chunk, at the chunk floor.
        /// </summary>
        public CPosition3 randomPosition
        {
            get
            {
                CPosition3 pos = position;
                pos.x += Random.Range(0, blockAxisSize);
                pos.z += Random.Range(0, blockAxisSize);
                return pos;
            }
        }

        private CWorld world;

        private MeshFilter meshFilter;
        private MeshCollider meshCollider;
        private Mesh renderMesh;
        private Mesh colliderMesh;

        /// <summary>
        /// Light objects of the torches in this chunk, by local position.
        /// </summary>
        private readonly Dictionary<CPosition3, GameObject> lights = new Dictionary<CPosition3, GameObject>(new CPosition3Comparer());

        private readonly Dictionary<CPosition3, BoxCollider> boxColliders = new Dictionary<CPosition3, BoxCollider>(new CPosition3Comparer());
        private readonly Stack<BoxCollider> unusedBoxColliders = new Stack<BoxCollider>();
        private BoxCollider chunkBoxCollider;

        private bool isInWorld;

        /// <summary>
        /// Gives the chunk its place: every cell empty, state reset, object active at the block
        /// origin pPosition.
        /// </summary>
        public void Init(CPosition3 pPosition)
        {
            world = CGameController.Instance.world;
            CreateMeshes();
            CreateBlocks();
            // A pooled chunk comes empty from Disable; this only matters for one that skipped it.
            ClearContent();

            position = pPosition;
            transform.position = new Vector3(pPosition.x, pPosition.y, pPosition.z);

            processed = false;
            notCreated = false;
            visible = false;
            needsToLoad = false;
            currentSaveState = SaveState.Saved;
            poiY = -1;
            biomeType = EBiomeType.None;
            neighbours = new SNeighbours();

            isInWorld = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Processed follows Generated, and the status goes into the world's column list, which is
        /// saved with the world.
        /// </summary>
        public void SetStatus(GeneratorStatus pStatus)
        {
            processed = pStatus == GeneratorStatus.Generated;
            if (world != null && pStatus != GeneratorStatus.None)
            {
                world.SetChunkGeneratorStatus(position, pStatus);
            }
        }

        #region Blocks
        private void CreateBlocks()
        {
            if (blocks != null)
            {
                return;
            }

            blocks = new CBlock[blockAxisSize][][];
            for (short x = 0; x < blockAxisSize; x++)
            {
                blocks[x] = new CBlock[blockAxisSize][];
                for (short y = 0; y < blockAxisSize; y++)
                {
                    blocks[x][y] = new CBlock[blockAxisSize];
                    for (short z = 0; z < blockAxisSize; z++)
                    {
                        blocks[x][y][z] = new CBlock(this, x, y, z);
                    }
                }
            }
        }

        private static bool IsInside(int x, int y, int z)
        {
            return x >= 0 && x < blockAxisSize && y >= 0 && y < blockAxisSize && z >= 0 && z < blockAxisSize;
        }

        public CPosition3 GetLocalBlockPosition(CPosition3 pWorldPosition)
        {
            return pWorldPosition - position;
        }

        public bool HasBlockAt(CPosition3 pLocalPosition)
        {
            return GetBlock(pLocalPosition.x, pLocalPosition.y, pLocalPosition.z, true, true) != null;
        }

        public CBlock GetBlock(CPosition3 pLocalPosition, bool pOnlyNonEmpty, bool pCheckBounds)
        {
            return GetBlock(pLocalPosition.x, pLocalPosition.y, pLocalPosition.z, pOnlyNonEmpty, pCheckBounds);
        }

        /// <summary>
        /// The cell at a local position. pOnlyNonEmpty gives null for an empty cell; pCheckBounds
        /// gives null for a position outside the chunk, which callers that know the position is
        /// inside may skip.
        /// </summary>
        public CBlock GetBlock(int x, int y, int z, bool pOnlyNonEmpty, bool pCheckBounds)
        {
            if (blocks == null || (pCheckBounds && !IsInside(x, y, z)))
            {
                return null;
            }

            CBlock block = blocks[x][y][z];
            if (pOnlyNonEmpty && block.type == EBlockType.None)
            {
                return null;
            }
            return block;
        }

        /// <summary>
        /// Puts a block into the empty cell at a local position; null when the position is outside
        /// the chunk or the cell is taken. The caller queues the mesh update and the save.
        /// </summary>
        public CBlock SetBlock(CBlockDataBase pBlockData, CPosition3 pLocalPosition, SDirectionInfo pDirections, ESource pSource, short pHealth)
        {
            if (blocks == null || !IsInside(pLocalPosition.x, pLocalPosition.y, pLocalPosition.z))
            {
                return null;
            }

            if (notCreated)
            {
                // Real content replaces the stand-in box.
                notCreated = false;
                RemoveChunkBoxCollider();
            }

            CBlock block = blocks[pLocalPosition.x][pLocalPosition.y][pLocalPosition.z];
            if (block.type != EBlockType.None)
            {
                // CWorld empties a cell it means to overwrite; any other occupied cell keeps its block.
                return null;
            }

            block.SetBlock(pBlockData, pDirections, pSource, pHealth);
            if (block.type != EBlockType.None)
            {
                blocksCount++;
            }
            return block;
        }

        /// <summary>
        /// Empties the cell at a local position: its light and box collider go, the world forgets
        /// beds, doors, chests and fences there, and this chunk and a neighbour across a face the
        /// cell touches are rebuilt. True when the cell is empty afterwards (also when it was
        /// already), false for a position outside the chunk.
        /// </summary>
        public bool RemoveBlock(CPosition3 pLocalPosition, ESource pSource)
        {
            if (blocks == null || !IsInside(pLocalPosition.x, pLocalPosition.y, pLocalPosition.z))
            {
                return false;
            }

            CBlock block = blocks[pLocalPosition.x][pLocalPosition.y][pLocalPosition.z];
            if (block.type == EBlockType.None)
            {
                return true;
            }

            EBlockType type = block.type;
            CPosition3 globalPosition = block.globalPosition;

            RemoveLight(pLocalPosition);
            block.SetEmpty();
            blocksCount--;

            bool fromDisk = pSource == ESource.DiskLoader || pSource == ESource.InitDiskLoader;
            if (world != null && !fromDisk)
            {
                // A disk load replaces a block with its saved self, so the world keeps its door
                // states, chest contents, beds and flags for it.
                world.OnBlockRemoved(globalPosition, type);
            }

            UpdateNext();
            // A removed block on a face uncovers the neighbour's side.
            if (pLocalPosition.x == 0) UpdateNeighbourNext(CPosition3.left);
            if (pLocalPosition.x == blockAxisSize - 1) UpdateNeighbourNext(CPosition3.right);
            if (pLocalPosition.y == 0) UpdateNeighbourNext(CPosition3.down);
            if (pLocalPosition.y == blockAxisSize - 1) UpdateNeighbourNext(CPosition3.up);
            if (pLocalPosition.z == 0) UpdateNeighbourNext(CPosition3.back);
            if (pLocalPosition.z == blockAxisSize - 1) UpdateNeighbourNext(CPosition3.forward);

            // As with placing, removals by disk loads and in the map editor are not saved.
            if (world != null && !fromDisk && world.GameMode != CCraftingDead.EGameMode.EditorMap)
            {
                SaveNext();
            }
            return true;
        }
        #endregion

        #region Queues
        /// <summary>
        /// Queues the mesh rebuild that the world runs in its Update; a chunk is queued once.
        /// </summary>
        public void UpdateNext()
        {
            if (world != null && !world.chunksToUpdate.Contains(this))
            {
                world.chunksToUpdate.Enqueue(this);
            }
        }

        /// <summary>
        /// Marks the chunk changed and queues it for the world's SaveChunksFromQueue.
        /// </summary>
        public void SaveNext()
        {
            saveState = SaveState.WantsToSave;
            if (world != null && !world.chunksToSave.Contains(this))
            {
                world.chunksToSave.Add(this);
            }
        }

        private bool TryGetLoadedChunk(CPosition3 pOffset, out CChunk pChunk)
        {
            pChunk = null;
            if (world == null)
            {
                return false;
            }
            return world.currentChunks.TryGetValue(position / blockAxisSize + pOffset, out pChunk) && pChunk && pChunk.blocks != null;
        }

        private void UpdateNeighbourNext(CPosition3 pOffset)
        {
            if (TryGetLoadedChunk(pOffset, out CChunk chunk))
            {
                chunk.UpdateNext();
            }
        }
        #endregion

        #region Mesh
        /// <summary>
        /// Gives the chunk its own render mesh and, with a MeshCollider, its own collider mesh.
        /// Runs once; the prefab's meshes are never changed.
        /// </summary>
        protected void CreateMeshes()
        {
            if (renderMesh != null)
            {
                return;
            }

            meshFilter = GetComponent<MeshFilter>();
            meshCollider = GetComponent<MeshCollider>();

            renderMesh = new Mesh();
            renderMesh.name = "ChunkMesh";
            renderMesh.MarkDynamic();
            if (meshFilter != null)
            {
                meshFilter.sharedMesh = renderMesh;
            }

            if (meshCollider != null)
            {
                colliderMesh = new Mesh();
                colliderMesh.name = "ChunkColliderMesh";
                meshCollider.sharedMesh = colliderMesh;
            }
        }

        /// <summary>
        /// Rebuilds the meshes from every block, with the neighbours known for face culling and the
        /// torches around for light. The first build after Init makes the chunk visible: waiting
        /// NPCs come out, and visible neighbours are rebuilt to hide the faces this chunk now
        /// covers.
        /// </summary>
        public virtual void UpdateMesh()
        {
            if (!isInWorld)
            {
                return;
            }

            RefreshNeighbours();

            if (sharedMeshData == null)
            {
                sharedMeshData = new CMeshData();
            }
            CMeshData meshData = sharedMeshData;
            meshData.Clear();
            meshData.currentChunk = new Vector3(position.x, position.y, position.z);
            CollectNearLights(meshData.nearLights);

            if (blocksCount > 0)
            {
                for (int x = 0; x < blockAxisSize; x++)
                {
                    for (int y = 0; y < blockAxisSize; y++)
                    {
                        for (int z = 0; z < blockAxisSize; z++)
                        {
                            CBlock block = blocks[x][y][z];
                            if (block.type != EBlockType.None && block.blockData != null)
                            {
                                block.SetBlockData(meshData);
                            }
                        }
                    }
                }
            }

            SetMesh(meshData, true);

            if (world != null && !world.chunksToReduceMesh.Contains(this))
            {
                world.chunksToReduceMesh.Enqueue(this);
            }

            if (!visible)
            {
                visible = true;
                CNpcManager npcManager = CGameController.Instance.npcManager;
                if (npcManager != null)
                {
                    npcManager.OnChunkLoaded(position);
                }
                if (neighbours.hasRight && neighbours.right.visible) neighbours.right.UpdateNext();
                if (neighbours.hasLeft && neighbours.left.visible) neighbours.left.UpdateNext();
                if (neighbours.hasUp && neighbours.up.visible) neighbours.up.UpdateNext();
                if (neighbours.hasDown && neighbours.down.visible) neighbours.down.UpdateNext();
                if (neighbours.hasForward && neighbours.forward.visible) neighbours.forward.UpdateNext();
                if (neighbours.hasBack && neighbours.back.visible) neighbours.back.UpdateNext();
            }
        }

        private void RefreshNeighbours()
        {
            neighbours.hasRight = TryGetLoadedChunk(CPosition3.right, out neighbours.right);
            neighbours.hasLeft = TryGetLoadedChunk(CPosition3.left, out neighbours.left);
            neighbours.hasUp = TryGetLoadedChunk(CPosition3.up, out neighbours.up);
            neighbours.hasDown = TryGetLoadedChunk(CPosition3.down, out neighbours.down);
            neighbours.hasForward = TryGetLoadedChunk(CPosition3.forward, out neighbours.forward);
            neighbours.hasBack = TryGetLoadedChunk(CPosition3.back, out neighbours.back);
        }

        /// <summary>
        /// World positions of the torches in this chunk and the 26 around it; light reaches less
        /// than a chunk, so no farther torch can light a block here.
        /// </summary>
        private void CollectNearLights(List<Vector3> pNearLights)
        {
            CPosition3 offset;
            for (offset.x = -1; offset.x <= 1; offset.x++)
            {
                for (offset.y = -1; offset.y <= 1; offset.y++)
                {
                    for (offset.z = -1; offset.z <= 1; offset.z++)
                    {
                        if (TryGetLoadedChunk(offset, out CChunk chunk))
                        {
                            foreach (CPosition3 local in chunk.lights.Keys)
                            {
                                pNearLights.Add(new Vector3(chunk.position.x + local.x, chunk.position.y + local.y, chunk.position.z + local.z));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the built data into the render mesh: solid faces are submesh 0 and transparent
        /// faces submesh 1, the light goes to the second UV channel. With pSetCollider the collider
        /// faces become the collider mesh.
        /// </summary>
        protected void SetMesh(CMeshData pMeshData, bool pSetCollider)
        {
            if (renderMesh == null)
            {
                CreateMeshes();
            }

            int solidCount = pMeshData.vertices.Count;
            joinedVertices.Clear();
            joinedVertices.AddRange(pMeshData.vertices);
            joinedVertices.AddRange(pMeshData.verticesTransparent);
            joinedUVs.Clear();
            joinedUVs.AddRange(pMeshData.uv);
            joinedUVs.AddRange(pMeshData.uvTransparent);
            joinedLightUVs.Clear();
            joinedLightUVs.AddRange(pMeshData.uvLight);
            joinedLightUVs.AddRange(pMeshData.uvLightTransparent);
            joinedTransparentTriangles.Clear();
            for (int i = 0, count = pMeshData.trianglesTransparent.Count; i < count; i++)
            {
                joinedTransparentTriangles.Add(pMeshData.trianglesTransparent[i] + solidCount);
            }

            renderMesh.Clear();
            renderMesh.SetVertices(joinedVertices);
            renderMesh.SetUVs(0, joinedUVs);
            renderMesh.SetUVs(1, joinedLightUVs);
            renderMesh.subMeshCount = 2;
            renderMesh.SetTriangles(pMeshData.triangles, 0);
            renderMesh.SetTriangles(joinedTransparentTriangles, 1);
            renderMesh.RecalculateNormals();
            renderMesh.RecalculateBounds();

            if (pSetCollider && meshCollider != null)
            {
                colliderMesh.Clear();
                colliderMesh.SetVertices(pMeshData.colVertices);
                colliderMesh.SetTriangles(pMeshData.colTriangles, 0);
                colliderMesh.RecalculateBounds();
                meshCollider.sharedMesh = colliderMesh;
            }
        }

        /// <summary>
        /// Merges the collider's repeated corners (each face brings its own) into one vertex each
        /// and drops triangles that collapse, so physics has fewer points to cook.
        /// </summary>
        public void ReduceColliderMesh()
        {
            if (!isInWorld || meshCollider == null || colliderMesh == null)
            {
                return;
            }

            Vector3[] vertices = colliderMesh.vertices;
            int[] triangles = colliderMesh.triangles;
            var indexOf = new Dictionary<(float, float, float), int>(vertices.Length);
            var reducedVertices = new List<Vector3>(vertices.Length);
            var remap = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 vertex = vertices[i];
                var key = (vertex.x, vertex.y, vertex.z);
                if (!indexOf.TryGetValue(key, out int index))
                {
                    index = reducedVertices.Count;
                    indexOf.Add(key, index);
                    reducedVertices.Add(vertex);
                }
                remap[i] = index;
            }

            var reducedTriangles = new List<int>(triangles.Length);
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = remap[triangles[i]];
                int b = remap[triangles[i + 1]];
                int c = remap[triangles[i + 2]];
                if (a != b && b != c && a != c)
                {
                    reducedTriangles.Add(a);
                    reducedTriangles.Add(b);
                    reducedTriangles.Add(c);
                }
            }

            colliderMesh.Clear();
            colliderMesh.SetVertices(reducedVertices);
            colliderMesh.SetTriangles(reducedTriangles, 0);
            colliderMesh.RecalculateBounds();
            meshCollider.sharedMesh = colliderMesh;
        }
        #endregion

        #region Colliders and lights
        /// <summary>
        /// A unit box over the block at local x, y, z (blocks are centred on their position).
        /// </summary>
        public void CreateBoxCollider(short x, short y, short z, bool pTrigger)
        {
            CPosition3 local = new CPosition3(x, y, z);
            BoxCollider boxCollider;
            if (!boxColliders.TryGetValue(local, out boxCollider))
            {
                boxCollider = TakeBoxCollider();
                boxColliders.Add(local, boxCollider);
            }
            boxCollider.center = new Vector3(x, y, z);
            boxCollider.size = new Vector3(1f, 1f, 1f);
            boxCollider.isTrigger = pTrigger;
        }

        public void RemoveBoxCollider(CPosition3 pLocalPosition)
        {
            BoxCollider boxCollider;
            if (boxColliders.TryGetValue(pLocalPosition, out boxCollider))
            {
                boxColliders.Remove(pLocalPosition);
                ReleaseBoxCollider(boxCollider);
            }
        }

        /// <summary>
        /// Box colliders are kept disabled for reuse rather than destroyed.
        /// </summary>
        private BoxCollider TakeBoxCollider()
        {
            BoxCollider boxCollider = unusedBoxColliders.Count > 0 ? unusedBoxColliders.Pop() : gameObject.AddComponent<BoxCollider>();
            boxCollider.enabled = true;
            return boxCollider;
        }

        private void ReleaseBoxCollider(BoxCollider pBoxCollider)
        {
            pBoxCollider.enabled = false;
            unusedBoxColliders.Push(pBoxCollider);
        }

        private void RemoveChunkBoxCollider()
        {
            if (chunkBoxCollider != null)
            {
                ReleaseBoxCollider(chunkBoxCollider);
                chunkBoxCollider = null;
            }
        }

        /// <summary>
        /// Turns the chunk into a stand-in for ground that is buried and not generated yet: no
        /// blocks and no mesh, one solid box over the whole chunk that rays and bodies stop at.
        /// </summary>
        public void SetEmptyWithBoxCollider()
        {
            ClearContent();
            notCreated = true;

            chunkBoxCollider = TakeBoxCollider();
            // Blocks are centred on their positions, so the cells cover -0.5 to 9.5.
            float middle = (blockAxisSize - 1) * 0.5f;
            chunkBoxCollider.center = new Vector3(middle, middle, middle);
            chunkBoxCollider.size = new Vector3(blockAxisSize, blockAxisSize, blockAxisSize);
            chunkBoxCollider.isTrigger = false;
        }

        /// <summary>
        /// Lights the torch at a local position with a pooled light object; blocks in reach, in
        /// this chunk and around it, are rebuilt with the new light.
        /// </summary>
        public void AddLight(CPosition3 pLocalPosition)
        {
            // The call may come late from the main-thread queue, after the torch has gone again.
            if (world == null || lights.ContainsKey(pLocalPosition) || !HasBlockAt(pLocalPosition))
            {
                return;
            }

            CPosition3 global = position + pLocalPosition;
            lights.Add(pLocalPosition, world.CreateLight(new Vector3(global.x, global.y, global.z)));
            UpdateChunksInLightReach();
        }

        private void RemoveLight(CPosition3 pLocalPosition)
        {
            GameObject light;
            if (lights.TryGetValue(pLocalPosition, out light))
            {
                lights.Remove(pLocalPosition);
                if (world != null)
                {
                    world.ReturnObjectToPool(light);
                }
                UpdateChunksInLightReach();
            }
        }

        private void UpdateChunksInLightReach()
        {
            CPosition3 offset;
            for (offset.x = -1; offset.x <= 1; offset.x++)
            {
                for (offset.y = -1; offset.y <= 1; offset.y++)
                {
                    for (offset.z = -1; offset.z <= 1; offset.z++)
                    {
                        UpdateNeighbourNext(offset);
                    }
                }
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Writes the chunk file through the storage: into the save folder, or the map folder while
        /// a map is edited. A chunk still waiting for its saved blocks, or a stand-in for buried
        /// ground, is not written, so its file is not overwritten with part of it or with nothing.
        /// </summary>
        public void Save(bool pAsync = true)
        {
            if (world == null || needsToLoad || notCreated)
            {
                return;
            }

            saveState = SaveState.Saving;
            CCraftingDead.Instance.storage.SaveChunk(this, world.worldName, world.SupportBinnarySave, !world.EditorLoadMap, pAsync);
        }

        /// <summary>
        /// The file contents in the world's chunk format, with p telling a loaded chunk whether it
        /// was generated.
        /// </summary>
        public CSerializedChunk CreateSaveData()
        {
            CSerializedChunk data = new CSerializedChunk(this, blocks, world.chunkVersion);
            data.p = processed;
            return data;
        }
        #endregion

        /// <summary>
        /// Empties the chunk for the pool: lights go back, blocks and colliders go, the meshes are
        /// cleared and the object is deactivated.
        /// </summary>
        public void Disable()
        {
            ClearContent();
            if (world != null)
            {
                world.chunksToSave.Remove(this);
            }

            notCreated = false;
            visible = false;
            needsToLoad = false;
            isInWorld = false;
            gameObject.SetActive(false);
        }

        private void ClearContent()
        {
            List<CPosition3> lightPositions = new List<CPosition3>(lights.Keys);
            foreach (CPosition3 local in lightPositions)
            {
                if (world != null)
                {
                    world.ReturnObjectToPool(lights[local]);
                }
                lights.Remove(local);
            }

            if (blocks != null && blocksCount > 0)
            {
                for (int x = 0; x < blockAxisSize; x++)
                {
                    for (int y = 0; y < blockAxisSize; y++)
                    {
                        for (int z = 0; z < blockAxisSize; z++)
                        {
                            CBlock block = blocks[x][y][z];
                            if (block.type != EBlockType.None)
                            {
                                block.SetEmpty();
                            }
                        }
                    }
                }
            }
            blocksCount = 0;

            foreach (BoxCollider boxCollider in boxColliders.Values)
            {
                ReleaseBoxCollider(boxCollider);
            }
            boxColliders.Clear();
            RemoveChunkBoxCollider();

            if (renderMesh != null)
            {
                renderMesh.Clear();
            }
            if (colliderMesh != null)
            {
                colliderMesh.Clear();
                meshCollider.sharedMesh = colliderMesh;
            }
        }
    }
}
