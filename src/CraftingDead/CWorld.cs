/*
 * Keeps the loaded chunks of a block world in a dictionary keyed by chunk index, and drives their
 * loading, generation, meshing and saving from Unity's Update through several queues. Callers fill
 * the load and generation queues, and Update drains all the queues in a fixed order with per-frame
 * budgets. Block placement goes through CreateBlock, which finds or creates the owning chunk,
 * restores its saved contents or marks it for generation, and keeps the door, chest, bed and flag
 * tables in step. Awake builds every collection and default value. Load then overwrites them from
 * a CSerializedWorld, and Save writes the state back into one reused CSerializedWorld.
 */
using SolvoTix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Zodpovedá za uchovávanie všetkých chunkov a ich spravovanie. Simuluje svet, v ktorom sa nachádza hráč
    /// </summary>
    public class CWorld : CMonoBehaviour
    {
        /// <summary>
        /// Divisor applied before flooring in the GetClosest* helpers. The quotient is then
        /// multiplied by CChunk.blockAxisSize, so a coordinate maps to the origin of the chunk cell
        /// that holds it.
        /// </summary>
        private const double C_CHUNK_SIZE_D = 10.0;

        /// <summary>
        /// chunk-prefab
        /// </summary>
        [SerializeField, Tooltip("Prefab chunku")]
        private GameObject chunkPrefabGO;
        /// <summary>
        /// parent object pre všetky chunky pre lepšiu prehľadnosť v hierarchy
        /// </summary>
        [SerializeField, Tooltip("Parent GO pre vsetky chunky")]
        private Transform chunkContainer;
        /// <summary>
        /// Pool that CreateLight draws from and ReturnObjectToPool returns to. Awake calls its
        /// Init, so it must be assigned in the inspector before the scene starts.
        /// </summary>
        [SerializeField]
        private CPoolControllerBase poolManager;
        /// <summary>
        /// container vsetkych chunkov, ktore mozu existovat
        /// </summary>
        private CChunkRecycler chunkRecycler;
        /// <summary>
        /// transform hráča pre získanie jeho aktuálnej pozície
        /// </summary>
        private Transform playerTransform;
        /// <summary>
        /// jednotlivé bloky v tomto svete
        /// </summary>
        public Dictionary<CPosition3, CChunk> currentChunks;
        /// <summary>
        /// kolko blokov ma taky chunk z kazdej strany
        /// </summary>
        public int chunkSize;
        /// <summary>
        /// Single instance created in Awake and refilled by every call to Save, so callers of Save
        /// receive the same object each time.
        /// </summary>
        private CSerializedWorld serializedWorld;
        /// <summary>
        /// Pozicie chunkov, ktore eventy budu spracuvat
        /// </summary>
        public Dictionary<CPosition2, List<GeneratorStatus>> allChunks2D;
        /// <summary>
        /// Pending generation requests, scanned in full on each pass of
        /// GenerateClosestChunkFromQueue. It must stay in step with chunksToGenerateHashSet, and
        /// every removal in this class updates both.
        /// </summary>
        private List<GenerateQueueData> chunksToGenerateList;
        /// <summary>
        /// Position index of chunksToGenerateList, used to refuse a second request for the same
        /// chunk. A position leaves it whenever its entry leaves the list.
        /// </summary>
        private HashSet<CPosition3> chunksToGenerateHashSet;
        /// <summary>
        /// Pending disk loads as (chunk origin, source) pairs. LoadClosestChunkFromQueue takes one
        /// per frame, the one nearest the player.
        /// </summary>
        private HashSet<SolvoTix.Tuple<CPosition3, ESource>> chunksToLoad;

        /// <summary>
        /// list daverov, ktore sa maju spravit (lebo tie su otvorene pred vykreslovanim
        /// a po otvoreni nasledujucim chunkom sa uz nevykresla mesh na stranu tohto daveru)
        /// </summary>
        public Queue<CChunk> chunksToUpdate { get; private set; }

        /// <summary>
        /// zoznam chunkov čo sa majú uložiť
        /// </summary>
        public List<CChunk> chunksToSave { get; private set; }

        /// <summary>
        /// list of updated chunks which needs reducing mesh points count (for performance sake)
        /// </summary>
        public Queue<CChunk> chunksToReduceMesh { get; private set; }
        /// <summary>
        /// meno sveta, pre ktorý je vytvorená táto inštancia
        /// </summary>

        public string worldName { get; private set; }

        /// <summary>
        /// verzia
        /// </summary>
        public int version { get; private set; }

        /// <summary>
        /// verzia chunku
        /// </summary>
        public int chunkVersion { get; private set; }

        /// <summary>
        /// mód hry (ci je to EditorMap, classic alebo challenge hra)
        /// </summary>
        public CCraftingDead.EGameMode GameMode => gameMode;
        /// <summary>
        /// Backing field for GameMode. CreateOneBlock reads it to skip SaveNext in the editor map
        /// mode.
        /// </summary>
        private CCraftingDead.EGameMode gameMode;

        /// <summary>
        /// zoznam otvorených dverí, ktoré treba pri načítaní scény nastaviť na rotáciu 90 stupňov
        /// </summary>
        public Dictionary<CPosition3, bool> doorStateMap { get; private set; }
        /// <summary>
        /// Positions of placed beds in placement order. The last entry is the one
        /// GetLastBedPosition, TryGetLastBedPosition and GetRespawnPosition use.
        /// </summary>
        public List<CPosition3> bedPositions { get; private set; }
        /// <summary>
        /// Flag positions in placement order, of which GetLastFlagPosition uses the last. Load
        /// restores this list only from saves of version 10 or newer.
        /// </summary>
        public List<CPosition3> flagPositions { get; private set; }

        /// <summary>
        /// mapa pozicií a s nimi spojené bedne pre ich ukladanie v prístupnom čase
        /// </summary>
        public Dictionary<CPosition3, CObjectChest> chestMap { get; private set; }

        /// <summary>
        /// aktuálne otvorená bedňa (pri otvorení incializácia, na znova otvorenie a rozpoznanie, že ide o rovnakú bednu)
        /// </summary>
        public CObjectChest currentChest { get; set; }


        /// <summary>
        /// Forwards to the recycler's current chunk generator, so it works only after Awake has
        /// fetched chunkRecycler. Load writes it for saves of version 5 and up.
        /// </summary>
        public int Seed
        {
            get => chunkRecycler.ActualChunkGenerator.Seed;
            set => chunkRecycler.ActualChunkGenerator.Seed = value;
        }

        public CTexturePackManager.ETexturePack texturePack { get; private set; }

        public CTreeGenerator treeGenerator { get; protected set; }

        public CPoiGenerator poiGenerator { get; protected set; }

        #region KeepOutsideWorld

        /// <summary>
        /// Minimum world size defined in $chunks$. (Negative numbers say 'world was generated at (A0, A1, A2) chunk indices as a starting point).
        /// </summary>
        public CPosition3 MinWorldSizeChunks { get; private set; }

        /// <summary>
        /// Maximum world size defined in $chunks$. (Positive numbers say 'world was generated from first chunk(0,0,0) to (A0, A1, A2) as a limit).
        /// </summary>
        public CPosition3 MaxWorldSizeChunks { get; private set; }

        /// <summary>
        /// Minimum world size defined in $blocks$. (Negative numbers say 'world was generated at (A0, A1, A2) block indices as a starting point).
        /// </summary>
        public CPosition3 MinWorldSizeBlocks { get; private set; }

        /// <summary>
        /// Maximum world size defined in $blocks$. (Positive numbers say 'world was generated from first block(0,0,0) to (A0, A1, A2) as a limit).
        /// </summary>
        public CPosition3 MaxWorldSizeBlocks { get; private set; }

        /// <summary>
        /// Maximum world size defined in $blocks$. (Positive numbers say 'world was generated from first block(0,0,0) to (A0, A1, A2) as a limit).
        /// </summary>
        public CPosition3 WorldSizeBlocks { get; private set; }

        #endregion

        #region Editor_Generator_Map

        /// <summary>
        /// Bounds used by the map generator. Awake and pre-version-11 loads set 5..64, and newer
        /// saves restore their own.
        /// </summary>
        public SMinMax<int> generatorLimits { get; private set; }

        /// <summary>
        /// editovaná premenná pre určenie veľkosti generovanej mapy
        /// </summary>
        public CPosition3 EditorMapSize { get; private set; }

        /// <summary>
        /// premenná pre určovanie aký typ bloku bude vnútri mapy
        /// </summary>
        public EBlockType EditorInsideBlock { get; private set; }

        /// <summary>
        /// premenná pre určenie typu bloku pre vrchnú plochu bloku
        /// </summary>
        public EBlockType EditorTopBlock { get; private set; }

        /// <summary>
        /// premenná pre určenie času vytvárania mapy (prvý raz končí loadovať scény
        /// pred vytváraním mapy)
        /// </summary>
        public bool EditorCanGenerateMap { get; private set; }

        /// <summary>
        /// určenie toho, či má dôjsť k loadu mapy (reset alebo nie)
        /// </summary>
        public bool EditorLoadMap { get; private set; }

        /// <summary>
        /// primárna metóda loadovania budov, chunkov a pod. v BINNARY, TRUE alebo GZIP, FALSE (viď serializer)
        /// </summary>
        public bool SupportBinnarySave { get; private set; }

        /// <summary>
        /// primárna kompresná metóda uloženého chunku
        /// </summary>
        public CompressionMethod CompressionMethod { get; private set; }
        #endregion Editor_Generator_Map

        /// <summary>
        /// Creates every collection and default value before any other method of this class runs.
        /// The position-keyed dictionaries and sets get CPosition3Comparer or CPosition2Comparer,
        /// so lookups compare by coordinates. Load later replaces many of these values from a save.
        /// </summary>
        private void Awake()
        {
            //inicializacia vsetkych dictionary
            currentChunks = new Dictionary<CPosition3, CChunk>(new CPosition3Comparer());
            doorStateMap = new Dictionary<CPosition3, bool>(new CPosition3Comparer());
            chestMap = new Dictionary<CPosition3, CObjectChest>(new CPosition3Comparer());
            bedPositions = new List<CPosition3>();
            flagPositions = new List<CPosition3>();
            allChunks2D = new Dictionary<CPosition2, List<GeneratorStatus>>(new CPosition2Comparer());
            chunksToGenerateList = new List<GenerateQueueData>();
            chunksToGenerateHashSet = new HashSet<CPosition3>(new CPosition3Comparer());
            chunksToSave = new List<CChunk>();
            chunksToLoad = new HashSet<SolvoTix.Tuple<CPosition3, ESource>>();
            chunksToUpdate = new Queue<CChunk>();
            chunksToReduceMesh = new Queue<CChunk>();

            //min/max world size
            MinWorldSizeChunks = new CPosition3(-1000, 0, -1000);
            // The default world spans chunk indices -1000..999 on x and z and 0..31 vertically.
            // The block bounds below are these indices multiplied by CChunk.blockAxisSize, so the
            // x width in blocks is 1999 times that size.
            MaxWorldSizeChunks = new CPosition3(999, 31, 999);
            MinWorldSizeBlocks = MinWorldSizeChunks * CChunk.blockAxisSize;
            MaxWorldSizeBlocks = MaxWorldSizeChunks * CChunk.blockAxisSize;
            // Extent in blocks, maximum minus minimum per axis. With the defaults, y is 31 times
            // blockAxisSize because the minimum y is 0.
            WorldSizeBlocks = MaxWorldSizeBlocks - MinWorldSizeBlocks;

            //editor & generator editor map
            generatorLimits = new SMinMax<int>(5, 64);

            //get componenets
            chunkRecycler = CGameController.Instance.chunkRecycler;
            // Both references come from the CGameController singleton, which therefore has to be
            // set up before this component wakes.
            playerTransform = CGameController.Instance.playerTransform;

            // Defaults for a new world. Load overwrites both from the save, and the two settings
            // derived from chunkVersion are recomputed there.
            version = 12;
            chunkVersion = 3;
            SupportBinnarySave = CConfigGame.SupportBinnarySave(chunkVersion);
            CompressionMethod = CConfigGame.GetCompressionMethod(chunkVersion);

            chunkSize = CChunk.blockAxisSize;
            EditorMapSize = new CPosition3(30, 1, 30);

            // Created once here and reused by every Save call.
            serializedWorld = new CSerializedWorld().Init();
            // Starts empty with hasValue false, so the first chunk lookup goes to the dictionary.
            lastFoundChunk = new LastChunkCache();
            // The tree and POI generators receive this world, so they are built only after the
            // collections above exist.
            treeGenerator = new CTreeGenerator(this);
            poiGenerator = new CPoiGenerator(this);
            // The pool is initialised here, so CreateLight must not be called before Awake.
            poolManager.Init();
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }
        #region Load&Init
        /// <summary>
        /// funkcia ktora nahra CWorld ktory je predtym uniceny metodou Destroy do stavu v akom bol
        /// pri predchadzajucej instancii objektu
        /// </summary>
        /// <param name="pWorldName">meno sveta</param>
        public void Load(string pWorldName, CSerializedWorld save)
        {
            // Game mode and texture pack come from the save. The save's version then decides which
            // of the sections below it carries.
            SetName(pWorldName, save.gameMode, save.texturePack);

            version = save.version;
            chunkVersion = save.chunk_version;
            SupportBinnarySave = CConfigGame.SupportBinnarySave(chunkVersion);
            CompressionMethod = CConfigGame.GetCompressionMethod(chunkVersion);

            EditorMapSize = save.mapSize;

            // A save that stores 0 falls back to the compiled chunk size, so the block bounds and
            // status indices below never use a zero size.
            chunkSize = save.chunkSize == 0 ? CChunk.blockAxisSize : save.chunkSize;

            // Saves from version 7 with a positive maximum height carry their own bounds;
            // otherwise the Awake defaults stay. Here the block bounds use the loaded chunkSize,
            // not CChunk.blockAxisSize.
            if (save.version >= 7 && save.maxWorldSize.y > 0)
            {
                MinWorldSizeChunks = save.minWorldSize;
                MaxWorldSizeChunks = save.maxWorldSize;
                MinWorldSizeBlocks = save.minWorldSize * chunkSize;
                MaxWorldSizeBlocks = save.maxWorldSize * chunkSize;
                WorldSizeBlocks = MaxWorldSizeBlocks - MinWorldSizeBlocks;
            }

            // allChunks2D maps each column (x,z chunk index) to a list of per-height generator
            // statuses. map2D and the status source are read by the same index i, so they must
            // match in length.
            allChunks2D.Clear();
            int cnt = save.map2D.Count;
            // From version 11 the statuses are stored directly. Older saves are rebuilt column by
            // column through CWorldFixer while the loading screen shows a conversion message.
            if (save.version >= 11)
            {
                generatorLimits = save.generatorLimits;
                for (int i = 0; i < cnt; i++)
                    allChunks2D.Add(save.map2D[i], save.map2D_statuses[i].s);
            }
            else
            {
                generatorLimits = new SMinMax<int>(5, 64);
                CGameController.Instance.loadingScreen.SetText("Converting old save");
                CWorldFixer worldFixer = new CWorldFixer(this);
                for (int i = 0; i < cnt; i++)
                    allChunks2D.Add(save.map2D[i], worldFixer.FixGeneratorStatus(save, i));
            }

            // From version 4, doors are rebuilt from parallel key and value lists. Older saves
            // start with no door entries.
            if (save.version >= 4)
                doorStateMap = CUtility.CreateDictionary(save.doors_k, save.doors_v, new CPosition3Comparer());
            else
                doorStateMap.Clear();

            if (save.version >= 5)
            {
                var chestPositions = save.serializedChests.GetChestsPositions();
                var chestObjects = save.serializedChests.GetChestObjects();
                chestMap = CUtility.CreateDictionary(chestPositions, chestObjects, new CPosition3Comparer());
                // A stored seed of 0 is replaced with 512. Saves before version 5 leave the seed
                // untouched.
                Seed = save.seed == 0 ? 512 : save.seed;
            }
            else
                chestMap.Clear();

            // Beds come from the save from version 9. For older saves, CWorldFixer.FixBeds is
            // handed to the thread manager's AddToMainThread, and its result replaces bedPositions
            // when that job runs.
            if (save.version >= 9)
            {
                bedPositions = save.bedPositions;
            }
            else
            {
                CGameController.Instance.loadingScreen.SetText("Converting old save");
                CCraftingDead.Instance.threadManager.AddToMainThread(() => bedPositions = new CWorldFixer(this).FixBeds());
            }

            // Older saves keep whatever flagPositions held before this call.
            if (save.version >= 10)
            {
                flagPositions = save.flagPositions;
            }

            CDebug.Log("Loaded world ", worldName, ", version: ", version, ", binnary: ", SupportBinnarySave, ", compression method: ", CompressionMethod);
            // Gzip-compressed saves still load, but they log an error.
            if (CompressionMethod == CompressionMethod.Gzip)
            {
                Debug.LogError("Save používa starý formát kompresie GZIP, ktorý v budúcnosti nebude podporovaný!");
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
        }

        /// <summary>
        /// Returns the given position when no bed exists. Otherwise it returns the most recent
        /// bed's coordinates and ignores the argument.
        /// </summary>
        public Vector3 GetLastBedPosition(Vector3 pPosition)
        {
            Vector3 respPos = pPosition;

            if (bedPositions.Count > 0)
            {
                CPosition3 lastBedPosition = bedPositions[bedPositions.Count - 1];
                respPos = lastBedPosition.ToVector3();
            }

            return respPos;
        }
        /// <summary>
        /// Same rule as GetLastBedPosition, applied to the most recently added flag.
        /// </summary>
        public Vector3 GetLastFlagPosition(Vector3 pPosition)
        {
            Vector3 flagPos = pPosition;

            if (flagPositions.Count > 0)
            {
                CPosition3 lastFlagPosition = flagPositions[flagPositions.Count - 1];
                flagPos = lastFlagPosition.ToVector3();
            }

            return flagPos;
        }
        /// <summary>
        /// Reports whether any bed exists. On false the out value is CPosition3.zero and is not a
        /// real bed position.
        /// </summary>
        public bool TryGetLastBedPosition(out CPosition3 pPosition)
        {
            if (bedPositions.Count > 0)
            {
                pPosition = bedPositions[bedPositions.Count - 1];
                return true;
            }
            else
            {
                pPosition = CPosition3.zero;
                return false;
            }
        }
        /// <summary>
        /// Sets the world's identity; Load calls this first. The one-argument overload below
        /// changes only the name.
        /// </summary>
        public void SetName(string pWorldName, CCraftingDead.EGameMode pGameMode, CTexturePackManager.ETexturePack pTexturePack)
        {
            worldName = pWorldName;
            gameMode = pGameMode;
            texturePack = pTexturePack;
        }

        public void SetName(string pWorldName)
        {
            worldName = pWorldName;
        }
        #endregion

        #region UpdateMethods
        /// <summary>
        /// každý frame sa spustí update najbližšieho chunku v zozname chunksToUpdate
        /// </summary>
        private void Update()
        {
            // Saving always runs first. Queued chunks then get new meshes until their summed
            // blocksCount passes 50, which ends the frame: chunks of 30 and 25 blocks give 55, so
            // the frame returns after the second. Loads, generation and mesh reduction wait while
            // a meshing backlog remains.
            int blocksSum = 0;
            SaveChunksFromQueue();
            while (chunksToUpdate.Count > 0)
            {
                CChunk chunk = chunksToUpdate.Dequeue();
                chunk.UpdateMesh();
                blocksSum += chunk.blocksCount;
                if (blocksSum > 50)
                {
                    return;
                }
            }

            // Loading has priority over generation. While any load is pending, one load runs, the
            // frame ends, and generation is not attempted.
            if (chunksToLoad.Count > 0)
            {
                LoadClosestChunkFromQueue();
                return;
            }
            else
            {
                // Each call that picks an entry removes it from the list. The loop therefore ends
                // once a call returns true or the list is empty.
                while (chunksToGenerateList.Count > 0)
                    if (GenerateClosestChunkFromQueue())
                        return;
            }

            // Collider mesh reduction runs only when nothing above had work this frame, one chunk
            // per frame.
            if (chunksToReduceMesh.Count > 0)
            {
                chunksToReduceMesh.Dequeue().ReduceColliderMesh();
                return;
            }

            // On otherwise idle frames, the recycler is topped up with one preinstantiated chunk
            // per frame while fewer than 3 are unused.
            if (chunkRecycler.UnusedChunks < 3)
                chunkRecycler.PreinstantiateChunks(1);
        }
        #endregion

        #region Creates

        /// <summary>
        /// funcion ktora pri vytvarani chunku skusi od chunkGenerator ziskat chunky v okoli aby sa 
        /// vytvoril napojenie na daver
        /// </summary>
        /// <param name="pSerializedChunk">trieda z ktorej sa budu x,y,z  ziskavat aj v chunku v okoli</param>
        /// <param name="pChunkPosition">pozicia chunku ktory ide spustat</param>
        /// <param name="pSource">source akcie</param>
        public void CreateBlocksFromSave(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition, ESource pSource)
        {
            // A null save does nothing. A chunk not yet loaded is taken from the recycler, and a
            // null result aborts. Its status comes from the save's p flag: Generated when set,
            // NeedsToGenerate otherwise.
            if (pSerializedChunk == null)
                return;

            CChunk chunk;
            if (!GetChunkByChunkPosition(pChunkPosition, out chunk))
            {
                chunk = chunkRecycler.ReceiveNewChunk(pChunkPosition);
                if (!chunk)
                    return;

                chunk.SetStatus(pSerializedChunk.p ? GeneratorStatus.Generated : GeneratorStatus.NeedsToGenerate);
            }

            // Hands the chunk on to the private overload, which then pins every restored block to
            // it.
            CreateBlocksFromSave(pSerializedChunk, pChunkPosition, pSource, chunk);
        }

        /// <summary>
        /// funcion ktora pri vytvarani chunku skusi od chunkGenerator ziskat chunky v okoli aby sa 
        /// vytvoril napojenie na daver
        /// </summary>
        /// <param name="pSerializedChunk">trieda z ktorej sa budu x,y,z  ziskavat aj v chunku v okoli</param>
        /// <param name="pChunkPosition">pozicia chunku ktory ide spustat</param>
        /// <param name="pSource">source akcie</param>
        /// <param name="pChunk">reference to chunk</param>
        private void CreateBlocksFromSave(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition, ESource pSource, CChunk pChunk)
        {
            // Clearing needsToLoad first lets SaveChunksFromQueue save this chunk again, even when
            // the save holds no blocks.
            pChunk.needsToLoad = false;

            // k and v are parallel lists. k[i] is the block's position inside the chunk, and v[i]
            // holds its type, facing, rotations and health.
            int cnt = pSerializedChunk.k.Count;
            if (cnt == 0)
                return;

            // One SDirectionInfo is copied from the default and overwritten for each block. The
            // handle pins every block to pChunk, so CreateOneBlock skips the position lookup.
            var dir = SDirectionInfo.defaultDirection;
            var handle = new CChunkHandle(pChunk);

            for (int i = 0; i < cnt; i++)
            {
                CPosition3 lpos = pSerializedChunk.k[i];
                // Local to world: a local (3,0,7) in the chunk at origin (20,10,-10) becomes
                // (23,10,-3).
                lpos.x += pChunkPosition.x;
                lpos.y += pChunkPosition.y;
                lpos.z += pChunkPosition.z;

                var bInfo = pSerializedChunk.v[i];
                dir.blockDirection = bInfo.f;
                dir.textureDirection = bInfo.y;
                dir.blockRotationX = bInfo.x;
                dir.blockRotationZ = bInfo.z;
                CreateBlock(bInfo.t, lpos.x, lpos.y, lpos.z, dir, pSource, handle, bInfo.h);
            }
        }

        public void SaveChunksFromQueue(bool pAsync = true)
        {
            // Walking backwards keeps the indices valid while entries are removed. A chunk is
            // saved only when it wants to save and is not waiting for its file; others stay listed
            // for a later frame. ProcessAllQueues passes false for pAsync.
            for (int i = chunksToSave.Count - 1; i >= 0; i--)
            {
                var chunk = chunksToSave[i];

                if (chunk.saveState == CChunk.SaveState.WantsToSave && !chunk.needsToLoad)
                {
                    chunk.Save(pAsync);
                    chunksToSave.RemoveAt(i);
                }
            }
        }

        private void LoadClosestChunkFromQueue()
        {
            // Picks the queued pair nearest the player, measured to the chunk origin plus 5 on
            // each axis. On a tie, the entry met first while enumerating the set wins.
            Vector3 playerPos = playerTransform.position;
            SolvoTix.Tuple<CPosition3, ESource> closestChunk = null;
            float closestDistance = float.MaxValue;

            foreach (var chunk in chunksToLoad)
            {
                float distance = CVector3.Distance3D(playerPos, new Vector3(chunk.Item1.x + 5, chunk.Item1.y + 5, chunk.Item1.z + 5));
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestChunk = chunk;
                }
            }

            if (closestChunk == null)
                return;

            // The entry is removed before the load: a file that cannot be read stays unread (and
            // its chunk unsaved) rather than being tried again every frame.
            chunksToLoad.Remove(closestChunk);
            // Any exception from the storage is logged as a warning, and the chunk is not queued
            // again.
            try
            {
                CCraftingDead.Instance.storage.LoadChunkFromSave(this, closestChunk.Item1, closestChunk.Item2, SupportBinnarySave, CompressionMethod);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }

        /// <summary>
        /// Picks at most one queued chunk to generate and prunes the list along the way. The score
        /// is the horizontal distance to the chunk center plus 1.5 times how far that center lies
        /// below the player. With the player at y 20, a center at y 5 adds 22.5 and one at y 35
        /// subtracts 22.5. Returns the chosen generator's CreateChunkContent result, or false when
        /// nothing was chosen.
        /// </summary>
        private bool GenerateClosestChunkFromQueue()
        {
            Vector3 playerPos = playerTransform.position;
            int closestIndex = -1;
            float closestDistance = float.MaxValue;
            Vector3 curr;
            CChunk closestGOChunk;
            RaycastHit hit;
            bool hadItem = false;

            // Cap on how many empty chunks the occlusion branch below may create before this call
            // ends with true.
            int maxChunksAtOnceRemains = 3;
            int totalCount = chunksToGenerateList.Count;
            for (int i = 0; i < totalCount; i++)
            {
                var chunk = chunksToGenerateList[i];
                curr.x = chunk.position.x + 5;
                curr.y = chunk.position.y + 5;
                curr.z = chunk.position.z + 5;

                float d = CVector3.Distance2D(playerPos, curr) + (1.5f * (playerPos.y - curr.y));
                if (d < closestDistance)
                {
                    // Occlusion test, only for candidates scoring more than 10. When the chunk
                    // directly above exists and is full or not created, a ray is cast from the
                    // candidate's center toward the player, up to twice the score long, against
                    // chunk colliders.
                    if (d > 10.0f && GetChunkByChunkPosition(chunk.position, CPosition3.up, out closestGOChunk))
                    {
                        if (closestGOChunk.full || closestGOChunk.notCreated)
                        {
                            if (Physics.Raycast(curr, playerPos - curr, out hit, 2.0f * d, LayerMasks.Chunk, QueryTriggerInteraction.Collide))
                            {
                                // If the chunk hit is also full or not created, the candidate
                                // counts as hidden. It leaves the queue and, when no chunk exists
                                // there, gets an empty box-collider chunk instead of generated
                                // content.
                                closestGOChunk = hit.transform.gameObject.GetComponent<CChunk>();
                                if (closestGOChunk.full || closestGOChunk.notCreated)
                                {
                                    chunksToGenerateList.RemoveAt(i);
                                    chunksToGenerateHashSet.Remove(chunk.position);
                                    // Stepping i and totalCount back keeps the loop on the element
                                    // that slid into the removed slot.
                                    i--;
                                    totalCount--;

                                    if (!ExistsChunkByChunkPosition(chunk.position))
                                    {
                                        var instantiated = CreateEmptyChunk(chunk.position);
                                        // Only chunks the recycler newly created count toward the
                                        // cap of 3.
                                        if (instantiated && --maxChunksAtOnceRemains == 0)
                                            return true;
                                    }

                                    continue;
                                }
                            }
                        }
                    }

                    // The candidate was not dropped as hidden, so it becomes the current best.
                    hadItem = true;
                    closestDistance = d;
                    closestIndex = i;
                }
                else
                {
                    // Entries that do not beat the current best are dropped once their center lies
                    // farther than lastVisibleChunkPos from the player along x or z. Entries that
                    // score better are not range-checked here.
                    if (curr.x - playerPos.x > chunkRecycler.lastVisibleChunkPos || curr.x - playerPos.x < -chunkRecycler.lastVisibleChunkPos ||
                        curr.z - playerPos.z > chunkRecycler.lastVisibleChunkPos || curr.z - playerPos.z < -chunkRecycler.lastVisibleChunkPos)
                    {
                        chunksToGenerateList.RemoveAt(i);
                        chunksToGenerateHashSet.Remove(chunk.position);
                        i--;
                        totalCount--;
                    }
                }
            }

            if (hadItem)
            {
                // The chosen entry leaves both the list and the set before generation, so a failed
                // generation is not retried from this queue.
                var queueData = chunksToGenerateList[closestIndex];
                chunksToGenerateList.RemoveAt(closestIndex);
                chunksToGenerateHashSet.Remove(queueData.position);
                return queueData.chunkGenerator.CreateChunkContent(queueData.position, queueData.source, queueData.generatorStatus);
            }
            return false;
        }

        /// <summary>
        /// Takes a chunk for the position from the recycler and makes it an empty chunk with a box
        /// collider. Returns whether the recycler reported it as new; GenerateClosestChunkFromQueue
        /// counts only those.
        /// </summary>
        public bool CreateEmptyChunk(CPosition3 position)
        {
            CChunk chunk;
            chunkRecycler.ReceiveNewChunk(position, out chunk, out bool isNew);
            chunk.SetEmptyWithBoxCollider();

            return isNew;
        }

        /// <summary>
        /// One generation request: the chunk origin, the source acting, the status to generate
        /// toward, and the generator that builds it.
        /// </summary>
        private struct GenerateQueueData
        {
            public CPosition3 position;
            public ESource source;
            public GeneratorStatus generatorStatus;
            public CChunkGenerator chunkGenerator;
        }

        /// <summary>
        /// The hash set admits only the first request for a position. Later requests for a queued
        /// position are ignored, together with their source, status and generator.
        /// </summary>
        public void AddPositionToGenerateQueue(CPosition3 pPos, ESource pSource, GeneratorStatus pGeneratorStatus, CChunkGenerator pChunkGenerator, bool pCheckForDuplicity = false)
        {
            if (chunksToGenerateHashSet.Add(pPos))
                chunksToGenerateList.Add(new GenerateQueueData() { position = pPos, source = pSource, generatorStatus = pGeneratorStatus, chunkGenerator = pChunkGenerator });
        }

        /// <summary>
        /// Each call adds one (origin, source) pair. Update takes these pairs one per frame, before
        /// any generation is tried.
        /// </summary>
        public void AddChunkToLoadQueue(CPosition3 pChunkPosition, ESource pSource)
        {
            chunksToLoad.Add(new SolvoTix.Tuple<CPosition3, ESource>(pChunkPosition, pSource));
        }

        #endregion Creates

        /// <summary>
        /// Prepares an editor map: clears the world name and stores the map size and the two block
        /// types.
        /// </summary>
        public void SetGeneratorInfo(CPosition3 pMapSize,
            EBlockType pInsideBlock,
            EBlockType pTopBlock)
        {
            worldName = string.Empty;
            EditorMapSize = pMapSize;
            EditorInsideBlock = pInsideBlock;
            EditorTopBlock = pTopBlock;
        }

        /// <summary>
        /// Funkcia spusti proces generovane sveta v scene GameManager
        /// </summary>
        /// <param name="pLoadMap">Ci ide o Loadnutie mapy</param>
        public void StartGenerate(bool pLoadMap)
        {
            // Only stores the two flags for other code to read; nothing is generated here.
            EditorCanGenerateMap = true;
            EditorLoadMap = pLoadMap;
        }

        /// <summary>
        /// funkcia čo skontroluje, či nie sú chunky v zozname na update
        /// </summary>
        public void UpdateChunksInQueue()
        {
            // Unlike Update, this rebuilds every queued mesh at once, with no block budget.
            while (chunksToUpdate.Count > 0)
            {
                chunksToUpdate.Dequeue().UpdateMesh();
            }
        }

        /// <summary>
        /// odstráni bloky
        /// </summary>
        /// <param name="pPosition">pozícia bloku, ktorý sa má vymazať</param>
        public bool RemoveBlock(CPosition3 pPosition, ESource pSource)
        {
            // Returns true when no loaded chunk holds the position; otherwise it returns the
            // chunk's own result. The chunk receives the position relative to its origin.
            CChunk chunk;
            if (GetChunkByWorldPosition(pPosition, out chunk))
            {
                return chunk.RemoveBlock(pPosition - chunk.position, pSource);
            }
            else
                return true;
        }

        /// <summary>
        /// Keeps the side tables in step after a block is removed. Types not listed need no
        /// bookkeeping.
        /// </summary>
        public void OnBlockRemoved(CPosition3 pPosition, EBlockType pType)
        {
            switch (pType)
            {
                case EBlockType.Bed:
                    bedPositions.Remove(pPosition);
                    break;
                case EBlockType.Flag:
                    flagPositions.Remove(pPosition);
                    break;
                case EBlockType.Fence01:
                    // Neighbouring fences are recomputed with the removing flag set, so they are
                    // updated for the now empty position.
                    ComputeFenceDirection(pPosition, SDirectionInfo.defaultDirection, true);
                    break;
                case EBlockType.DoorIron:
                case EBlockType.DoorWood:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    doorStateMap.Remove(pPosition);
                    break;
                case EBlockType.Chest:
                    // currentChest takes the removed chest before its map entry goes, so the
                    // object stays reachable afterwards. It becomes null when no chest was mapped
                    // there.
                    currentChest = GetChest(pPosition);
                    chestMap.Remove(pPosition);
                    break;
            }
        }

        #region HelpMethods
        /// <summary>
        /// pri tejto metode sa vypocita chunk pozicia (10x10x10) podla pozicie pocitadla a najblizsica
        /// </summary>
        /// <param name="val">hodnota ktora treba prepocitat na chunk index</param>
        /// <returns>chunk pozicia</returns>
        public static int GetClosestChunkCoord(float val)
        {
            // Floors before scaling, so negative values round down. -3 gives floor(-0.3) = -1 and
            // 27 gives 2, each then multiplied by CChunk.blockAxisSize.
            return (int)System.Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.blockAxisSize;
        }

        /// <summary>
        /// pri tejto metode sa vypocita chunk pozicia (10x10x10) podla pozicie pocitadla a najblizsica
        /// </summary>
        /// <param name="val">hodnota ktora treba prepocitat na chunk index</param>
        /// <returns>chunk pozicia</returns>
        public static int GetClosestChunkCoord(int val)
        {
            // The division by a double turns the int into a double, so negatives floor the same
            // way as in the float overload instead of truncating toward zero.
            return (int)System.Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.blockAxisSize;
        }

        /// <summary>
        /// pri tejto metode sa vypocita chunk pozicia (10x10x10) podla pozicie pocitadla a najblizsica
        /// </summary>
        /// <param name="x">prvá súradnica</param>
        /// <param name="y">druhá súradnica</param>
        /// <param name="z">posledná súradnica</param>
        /// <returns>chunk pozicia</returns>
        public static CPosition3 GetClosestChunkPosition(int x, int y, int z)
        {
            // Applies the same floor-then-scale rule to each axis. The result is a chunk origin in
            // block units, the form GetChunkByChunkPosition expects.
            return new CPosition3
            {
                x = (int)System.Math.Floor(x / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                y = (int)System.Math.Floor(y / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                z = (int)System.Math.Floor(z / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
            };
        }

        /// <summary>
        /// pri tejto metode sa vypocita chunk pozicia (10x10x10) podla pozicie pocitadla a najblizsica
        /// </summary>
        /// <param name="pPosition">pozicia pre ktoru chceme pocitat chunk</param>
        /// <returns>chunk pozicia</returns>
        public static CPosition3 GetClosestChunkPosition(CPosition3 pPosition)
        {
            // Same per-axis rule for a CPosition3, for example (-3,27,0) gives (-1,2,0) times
            // CChunk.blockAxisSize.
            return new CPosition3
            {
                x = (int)System.Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                y = (int)System.Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                z = (int)System.Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
            };
        }

        /// <summary>
        /// pri tejto metode sa vypocita chunk pozicia (10x10x10) podla pozicie pocitadla a najblizsica
        /// </summary>
        /// <param name="pPosition">pozicia pre ktoru chceme pocitat chunk</param>
        /// <returns>chunk pozicia</returns>
        public static CPosition3 GetClosestChunkPosition(Vector3 pPosition)
        {
            // Same rule for Unity positions. Fractions are floored, so 0 and 9.99 fall in the same
            // cell.
            return new CPosition3
            {
                x = (int)System.Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                y = (int)System.Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
                z = (int)System.Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.blockAxisSize,
            };
        }

        /// <summary>
        /// Steps down one chunk height at a time from pPos until a loaded chunk is found. y is
        /// lowered after each lookup, and the loop continues only while it stays at or above 0. If
        /// CChunk.blockAxisSize were 10, y 25 would be tried at 25, 15 and 5, and null returned if
        /// all miss.
        /// </summary>
        public CChunk GetHighestChunkByWorldPosition(CPosition3 pPos)
        {
            CChunk chunk;
            do
            {
                chunk = GetChunkByWorldPosition(pPos);
                pPos.y -= CChunk.blockAxisSize;
            }
            while (chunk == null && pPos.y >= 0);

            return chunk;
        }
        /// <summary>
        /// Converts a block position to its chunk origin, then looks the chunk up, through the
        /// cache first.
        /// </summary>
        public CChunk GetChunkByWorldPosition(CPosition3 pPos)
        {
            return GetChunkByChunkPosition(GetClosestChunkPosition(pPos));
        }

        /// <summary>
        /// Same conversion as above, reporting success through the bool and the chunk through the
        /// out parameter.
        /// </summary>
        public bool GetChunkByWorldPosition(CPosition3 pPos, out CChunk pChunk)
        {
            return GetChunkByChunkPosition(GetClosestChunkPosition(pPos), out pChunk);
        }

        /// <summary>
        /// Single-entry memo of the last chunk the GetChunkByChunkPosition overloads without an
        /// offset found. Its position is compared in block units before the dictionary is touched.
        /// </summary>
        private struct LastChunkCache
        {
            public bool hasValue;
            public CChunk chunk;
        }

        LastChunkCache lastFoundChunk;

        /// <summary>
        /// Returns the last looked-up chunk only while its GameObject is active; otherwise it
        /// clears the entry and returns null.
        /// </summary>
        public CChunk GetChunkFromCache()
        {
            if (lastFoundChunk.hasValue && lastFoundChunk.chunk.gameObject.activeSelf) //the object was destroyed ... i don't know why
                return lastFoundChunk.chunk;

            lastFoundChunk.hasValue = false;
            return null;
        }
        /// <summary>
        /// Dictionary-only lookup that neither reads nor updates the cache. pPos is a chunk origin
        /// in block units, divided down to the chunk-index key.
        /// </summary>
        public CChunk GetChunkFromDict(CPosition3 pPos)
        {
            pPos.x /= CChunk.blockAxisSize;
            pPos.y /= CChunk.blockAxisSize;
            pPos.z /= CChunk.blockAxisSize;

            if (currentChunks.TryGetValue(pPos, out CChunk chunk))
                return chunk;

            return null;
        }
        /// <summary>
        /// Cache first: a hit needs the same chunk origin and an active GameObject, and an inactive
        /// one drops the entry. The key is the origin divided by CChunk.blockAxisSize, so origin
        /// (20,0,-10) looks up index (2,0,-1) when the size is 10. Integer division truncates, so
        /// the origin must be a multiple of the size.
        /// </summary>
        public CChunk GetChunkByChunkPosition(CPosition3 pPos)
        {
            if (lastFoundChunk.hasValue)
            {
                if (lastFoundChunk.chunk.position == pPos)
                {
                    if (lastFoundChunk.chunk.gameObject.activeSelf) //the object was destroyed ... i don't know why
                        return lastFoundChunk.chunk;

                    lastFoundChunk.hasValue = false;
                }
            }

            pPos.x /= CChunk.blockAxisSize;
            pPos.y /= CChunk.blockAxisSize;
            pPos.z /= CChunk.blockAxisSize;

            // Only a hit refreshes the cache. A miss keeps the previous entry and returns null.
            if (currentChunks.TryGetValue(pPos, out CChunk chunk))
            {
                lastFoundChunk.hasValue = true;
                lastFoundChunk.chunk = chunk;
            }
            return chunk;
        }

        /// <summary>
        /// Existence test that neither reads nor updates the cache.
        /// </summary>
        public bool ExistsChunkByChunkPosition(CPosition3 pPos)
        {
            pPos.x /= CChunk.blockAxisSize;
            pPos.y /= CChunk.blockAxisSize;
            pPos.z /= CChunk.blockAxisSize;

            return currentChunks.ContainsKey(pPos);
        }
        /// <summary>
        /// Same cache and key rules as the overload above, reporting success through the bool.
        /// </summary>
        public bool GetChunkByChunkPosition(CPosition3 pPos, out CChunk pChunk)
        {
            if (lastFoundChunk.hasValue)
            {
                if (lastFoundChunk.chunk.position == pPos)
                {
                    if (lastFoundChunk.chunk.gameObject.activeSelf) //the object was destroyed ... i don't know why
                    {
                        pChunk = lastFoundChunk.chunk;
                        return true;
                    }

                    lastFoundChunk.hasValue = false;
                }
            }

            pPos.x /= CChunk.blockAxisSize;
            pPos.y /= CChunk.blockAxisSize;
            pPos.z /= CChunk.blockAxisSize;

            if (currentChunks.TryGetValue(pPos, out pChunk))
            {
                lastFoundChunk.hasValue = true;
                lastFoundChunk.chunk = pChunk;
                return true;
            }
            return false;
        }
        /// <summary>
        /// pOffset is in chunk indices and added after the division. With origin (0,10,0), size 10
        /// and CPosition3.up, index (0,2,0) is asked for. The cache is bypassed.
        /// </summary>
        public CChunk GetChunkByChunkPosition(CPosition3 pPos, CPosition3 pOffset)
        {
            pPos.x = pPos.x / CChunk.blockAxisSize + pOffset.x;
            pPos.y = pPos.y / CChunk.blockAxisSize + pOffset.y;
            pPos.z = pPos.z / CChunk.blockAxisSize + pOffset.z;

            currentChunks.TryGetValue(pPos, out CChunk chunk);
            return chunk;
        }

        public bool GetChunkByChunkPosition(CPosition3 pPos, CPosition3 pOffset, out CChunk pChunk)
        {
            pPos.x = pPos.x / CChunk.blockAxisSize + pOffset.x;
            pPos.y = pPos.y / CChunk.blockAxisSize + pOffset.y;
            pPos.z = pPos.z / CChunk.blockAxisSize + pOffset.z;

            return currentChunks.TryGetValue(pPos, out pChunk);
        }

        /// <summary>
        /// Scans up from y 0 and returns the first height where GetBlock finds no non-empty block.
        /// Returns -1 if every height below MaxWorldSizeBlocks.y is filled. Positions in unloaded
        /// chunks also read as null, so a column with no chunk at y 0 gives 0.
        /// </summary>
        public int GetLowestEmptyBlockHeight(int x, int z)
        {
            int max = MaxWorldSizeBlocks.y;

            CPosition3 pos = new CPosition3(x, 0, z);

            while (pos.y < max)
            {
                if (GetBlock(pos) == null)
                {
                    return pos.y;
                }
                pos.y++;
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 when the column holds no block; otherwise the global height of the topmost
        /// one.
        /// </summary>
        public int GetHighestBlockHeight(int x, int z)
        {
            CBlock block = GetHighestBlock(x, z);

            if (block != null)
                return block.globalPosition.y;
            return -1;
        }

        /// <summary>
        /// Starts the search at the top block layer, one below MaxWorldSizeBlocks.y.
        /// </summary>
        public CBlock GetHighestBlock(int x, int z)
        {
            return GetHighestBlock(x, z, MaxWorldSizeBlocks.y - 1);
        }

        /// <summary>
        /// Walks down from start to 0, asking GetBlock with pOnlyNonEmpty false and skipping type
        /// None, so the first real block from above is returned.
        /// </summary>
        public CBlock GetHighestBlock(int x, int z, int start)
        {

            CPosition3 pos = new CPosition3(x, start, z);

            while (pos.y >= 0)
            {
                CBlock block = GetBlock(pos,false);

                if (block != null && block.type != EBlockType.None)
                {
                    return block;
                }
                pos.y--;

            }
            return null;
        }

        /// <summary>
        /// otestovanie, ci sú dvere nastavené ako otvorené
        /// </summary>
        /// <param name="pPos">pozícia hľadaného bloku</param>
        /// <returns>true ak sú otvorené</returns>
        public bool IsDoorOpen(CPosition3 pPos)
        {
            // Positions without an entry count as closed.
            return doorStateMap.TryGetValue(pPos, out bool value) && value;
        }

        /// <summary>
        /// zmena zobrazenia dverí (zo zatvorene do otvorene, alebo iba nastavenie nových pozícií)
        /// </summary>
        /// <param name="pPos">pozícia dverí</param>
        public void InverseDoorOpen(CPosition3 pPos)
        {
            // A missing entry reads as false, so the first toggle stores true.
            doorStateMap.TryGetValue(pPos, out bool value);
            doorStateMap[pPos] = !value;
        }

        /// <summary>
        /// vráti chest na určitej pozíci na mape
        /// </summary>
        /// <param name="pPos">pozícia chestu</param>
        /// <returns>chest</returns>
        public CObjectChest GetChest(CPosition3 pPos)
        {
            // Returns null when no chest is mapped at the position.
            chestMap.TryGetValue(pPos, out CObjectChest value);
            return value;
        }

        /// <summary>
        /// vráti blok na určitej pozícii
        /// </summary>
        /// <param name="pPosition">pozícia bloku</param>
        /// <param name="pOnlyNonEmpty">ak je true (väčšinou potrebné pre ray hlavne pre pozíciu) tak to testuje aj na pustý priestor (air) a vráti ho tiež, kým norm nevráti</param>
        /// <returns>blok</returns>
        public CBlock GetBlock(CPosition3 pPosition, bool pOnlyNonEmpty = true)
        {
            CChunk chunk;
            // Converts the world position to chunk-local coordinates. Positions in unloaded chunks
            // give null.
            return GetChunkByWorldPosition(pPosition, out chunk) ? chunk.GetBlock(chunk.GetLocalBlockPosition(pPosition), pOnlyNonEmpty, true) : null;
        }

        /// <summary>
        /// Drops pending generation and mesh updates, then saves every eligible queued chunk
        /// synchronously. The load queue is left as it is.
        /// </summary>
        public void ProcessAllQueues()
        {
            chunksToGenerateList.Clear();
            chunksToGenerateHashSet.Clear();
            chunksToUpdate.Clear();
            SaveChunksFromQueue(false);
        }

        public void SaveAllChunks()
        {
            // Calls Save on every loaded chunk, whether or not it is marked as wanting to save.
            foreach (var chunk in currentChunks)
            {
                chunk.Value.Save();
            }
        }

        /// <summary>
        /// Both overloads pass this world's name, binary flag and compression method to the
        /// storage.
        /// </summary>
        public Dictionary<CPosition3, CSerializedChunk> GetSavedChunks()
        {
            return CCraftingDead.Instance.storage.GetSavedChunks(worldName, SupportBinnarySave, CompressionMethod);
        }
        public Dictionary<CPosition3, CSerializedChunk> GetSavedChunks(CPosition2 pPosition)
        {
            return CCraftingDead.Instance.storage.GetSavedChunks(pPosition, worldName, SupportBinnarySave, CompressionMethod);
        }
        public int ComputeFenceDirection(CPosition3 pPos, SDirectionInfo pDirection, bool pIsRemoving)
        {
            return CFenceUtility.ComputeFenceDirection(this, pPos, ref pDirection, pIsRemoving);
        }
        public int ComputeFenceDirection(CPosition3 pPos, ref SDirectionInfo pDirection, bool pIsRemoving = false)
        {
            return CFenceUtility.ComputeFenceDirection(this, pPos, ref pDirection, pIsRemoving);
        }

        #endregion HelpMethods

        #region World Info Save/Load

        /// <summary>
        /// Fills the reused serializedWorld from this world and the day controller, and returns
        /// that same instance.
        /// </summary>
        public CSerializedWorld Save()
        {
            return serializedWorld.Set(this, CGameController.Instance.dayController);
        }

        #endregion

        #region KeepOutsideWorld
        /// <summary>
        /// Draws random loaded chunks until one is not empty, then takes a random position in it
        /// and sets y to that column's lowest empty height. At least one non-empty chunk must be
        /// loaded.
        /// </summary>
        public CPosition3 randomExistingPositionOnTop
        {
            get
            {
                CChunk randomExistingChunk;
                do
                    randomExistingChunk = currentChunks.RandomValue();
                while (randomExistingChunk.empty);

                CPosition3 position = randomExistingChunk.randomPosition;
                position.y = GetLowestEmptyBlockHeight(position.x, position.z);
                return position;
            }
        }

        /// <summary>
        /// Respawn order: one above the last bed if the player fits there, else the first fitting
        /// spot within range 2 at the bed's height, else the top of a random loaded column.
        /// </summary>
        public Vector3 GetRespawnPosition() //calculate respawnpoint based on bed position
        {
            CPosition3 bedPosition;
            Vector3 respawn = CVector3.zero;
            bool found = false;

            if (TryGetLastBedPosition(out bedPosition))
            {
                // The bed's column is loaded or generated before HasSpace is asked about the spot
                // above it.
                LoadRespawnColumn(bedPosition.ToVector3());
                bedPosition.y += 1;

                if (CGameController.Instance.playerManager.HasSpace(bedPosition))
                {
                    found = true;
                    respawn = bedPosition.ToVector3();
                }
                else
                {
                    // Neighbour candidates use the bed's own height again, with x and z taken from
                    // each 2D position.
                    bedPosition.y -= 1;
                    foreach (CPosition2 near in CUtility.GetNearPositionsToRange(bedPosition.ToPosition2(), 2))
                    {
                        CPosition3 position = new CPosition3(near.x, bedPosition.y, near.y);
                        if (CGameController.Instance.playerManager.HasSpace(position))
                        {
                            found = true;
                            respawn = position.ToVector3();
                            break;
                        }
                    }
                }
            }

            if (!found)
            {
                // Fallback: one above the highest block of a random column. If no block is found,
                // the y from randomExistingPositionOnTop stays.
                respawn = randomExistingPositionOnTop.ToVector3();
                var block = GetHighestBlock((int)respawn.x, (int)respawn.z);

                if (block != null)
                    respawn.y = block.globalPosition.y + 1;
            }

            return respawn;
        }

        /// <summary>
        /// Loads or generates at once the chunk column that holds pPosition, with its region's
        /// generator: a respawn's landing.
        /// </summary>
        public void LoadRespawnColumn(Vector3 pPosition)
        {
            CPosition3 chunk = GetClosestChunkPosition(pPosition);
            // The generator is chosen by the column's x and z origin, and the vertical chunks are
            // built with ESource.RespawnLoader as their source.
            CGameController.Instance.chunkRecycler.biomeController.GetRandomGenerator(new CPosition2(chunk.x, chunk.z)).GenerateVerticalChunks(chunk.x, chunk.z, ESource.RespawnLoader);
        }

        /// <summary>
        /// po umiestneni multi bloku sa spusta tento event
        /// </summary>
        /// <param name="pParentBlock">pozicia prveho bloku (bloku ktory momentalne ukazuje pointer)</param>
        /// <param name="pSource">zdroj vytvárania bloku</param>
        private void OnMultiBlocksSucceded(CBlock pParentBlock, ESource pSource)
        {
            // Called only after every block of a multi-block object exists. Doors placed from the
            // crafting table or in god mode are stored as closed. Beds and flags are added once
            // per position, and those two sources also get a tooltip.
            switch (pParentBlock.type)
            {
                case EBlockType.DoorIron:
                case EBlockType.DoorWood:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    if (pSource == ESource.CraftingTable || pSource == ESource.PlayerGod)
                    {
                        doorStateMap[pParentBlock.globalPosition] = false;
                    }
                    break;
                case EBlockType.Bed:
                    CPosition3 bedPosition = pParentBlock.globalPosition;
                    if (!bedPositions.Contains(bedPosition))
                        bedPositions.Add(bedPosition);

                    if (pSource == ESource.CraftingTable || pSource == ESource.PlayerGod)
                        CGameController.Instance.tooltipController.AddTooltip("Respawn point was set.", 2.0f);

                    break;
                case EBlockType.Flag:
                    CPosition3 flagPosition = pParentBlock.globalPosition;
                    if (!flagPositions.Contains(flagPosition))
                        flagPositions.Add(flagPosition);

                    if (pSource == ESource.CraftingTable || pSource == ESource.PlayerGod)
                        CGameController.Instance.tooltipController.AddTooltip("Flag icon was set.", 2.0f);

                    break;
            }
        }

        /// <summary>
        /// Metóda vytvorí blok/y na zvolenej pozícii dávajúc do úvahy zadanú rotáciu.
        /// </summary>
        /// <param name="pBlockType">Typ bloku, ktorý sa meá generovat v svete.</param>
        /// <param name="pPosition">Pozícia Bloku vo Worldu</param>
        /// <param name="pDirectionInfo">Štruktúra, ktorá nám dovoľuje rotovať blokom do všetkých troch osí o 90 stupňov</param>
       public CBlock CreateBlock(EBlockType pBlockType, CPosition3 pPosition, SDirectionInfo pDirectionInfo, ESource pSource, CChunkHandle pChunkHandle = null)
        {
            // Unpacks the position and forwards with zero health.
            return CreateBlock(pBlockType, pPosition.x, pPosition.y, pPosition.z, pDirectionInfo, pSource, pChunkHandle);
        }

        public CBlock CreateBlock(SBlockInfo pBlockInfo, CPosition3 pPosition, ESource pSource, CChunkHandle pChunkHandle = null)
        {
            // Unpacks a stored SBlockInfo into direction, type and health, and forwards them.
            var dir = new SDirectionInfo(pBlockInfo.f, pBlockInfo.y, pBlockInfo.x, pBlockInfo.z);
            return CreateBlock(pBlockInfo.t, pPosition.x, pPosition.y, pPosition.z, dir, pSource, pChunkHandle, pBlockInfo.h);
        }

        public CBlock CreateBlock(EBlockType pBlockType, int x, int y, int z, SDirectionInfo pDirectionInfo, ESource pSource, CChunkHandle pChunkHandle = null, short pHealth = 0)
        {
            // None and Placeholder are never created directly. Placeholders come only from the
            // multi-block branch below.
            if (pBlockType == EBlockType.None)
                return null;

            else if (pBlockType == EBlockType.Placeholder)
            {
                return null;
            }

            CBlockDataBase blockData = CConfigBlocks.GetBlockData(pBlockType);
            // Objects made of several blocks: the first block carries the real type at
            // blockPositions[0], unrotated, and every further position becomes a Placeholder.
            if (blockData is CObjectBlockData multiBlockObject)
            {
                var blockPos = multiBlockObject.blockPositions[0];
                var firstBlock = CreateOneBlock(multiBlockObject, x + blockPos.x, y + blockPos.y, z + blockPos.z, pDirectionInfo, pSource, pChunkHandle, pHealth);
                if (firstBlock == null)
                    return null;

                if (multiBlockObject.blockPositions.Length > 1)
                {
                    CBlock lastBlock = null;
                    CBlock[] otherBlocks = new CBlock[multiBlockObject.blockPositions.Length - 1];

                    // Offsets of the extra blocks are rotated by the first block's block and
                    // texture directions, with the x and z rotations zeroed.
                    SDirectionInfo wallDirBlock = new SDirectionInfo(firstBlock.directions.blockDirection, firstBlock.directions.textureDirection, ERotation.R0, ERotation.R0);
                    for (int i = 1; i <= otherBlocks.Length; i++)
                    {
                        var offset = CUtility.Rotate2(multiBlockObject.blockPositions[i], ref wallDirBlock);

                        CBlock subBlock = CreateOneBlock(CConfigBlocks.GetBlockData(EBlockType.Placeholder), x + offset.x, y + offset.y, z + offset.z, pDirectionInfo, pSource, pChunkHandle, pHealth);
                        // If a placeholder cannot be placed, the placeholders made so far and the
                        // first block are removed, and null is returned.
                        if (subBlock == null)
                        {
                            for (int j = 0; j < i - 1; j++)
                                otherBlocks[j].Remove(pSource);
                            firstBlock.Remove(pSource);
                            firstBlock = null;
                            break;
                        }

                        // Links: the first block points only to the next one, each later
                        // placeholder to the first and to its successor, and the last to the first
                        // with no successor.
                        if (i == 1) //first bottom block
                        {
                            firstBlock.SetMultiObject(null, subBlock);
                        }
                        else
                        {
                            lastBlock.SetMultiObject(firstBlock, subBlock);
                        }

                        otherBlocks[i - 1] = subBlock;
                        lastBlock = subBlock;
                    }

                    if (lastBlock != null)
                    {
                        lastBlock.SetMultiObject(firstBlock, null);
                    }

                    if (firstBlock != null)
                    {
                        OnMultiBlocksSucceded(firstBlock, pSource);
                    }
                }

                return firstBlock;
            }
            // Single-block types go straight to CreateOneBlock.
            return CreateOneBlock(blockData, x, y, z, pDirectionInfo, pSource, pChunkHandle, pHealth);
        }

        /// <summary>
        /// Places one block at world (x,y,z). The owning chunk comes from the handle, the
        /// dictionary or the recycler. A new chunk's status depends on the source and the stored
        /// column statuses, and any saved blocks it has are restored before the new block is
        /// written.
        /// </summary>
        private CBlock CreateOneBlock(CBlockDataBase pBlockData, int x, int y, int z, SDirectionInfo pDirectionInfo, ESource pSource, CChunkHandle pChunkHandle, short pHealth)
        {
            CPosition3 chunkPos;
            CChunk chunk;
            bool chunkExists;
            if (pChunkHandle != null)
            {
                chunk = pChunkHandle.value;
                chunkPos = chunk.position;
                chunkExists = true;
            }
            else
            {
                chunkPos = GetClosestChunkPosition(x, y, z);
                chunkExists = GetChunkByChunkPosition(chunkPos, out chunk);
            }

            if (!chunkExists)
            {
                // The POI terrain pass never creates chunks; it writes only into chunks already
                // present.
                if (pSource == ESource.PoiTerrainGenerator)
                    return null;

                chunk = chunkRecycler.ReceiveNewChunk(chunkPos);
                if (!chunk)
                    return null;

                // Sources allowed to set the processed state mark a new chunk as Generated
                // straight away.
                if (CConfigTerrain.CanSetProcessedState(pSource))
                {
                    chunk.SetStatus(GeneratorStatus.Generated);
                }
                else
                {
                    // Otherwise the column's stored status decides. A slot never generated needs
                    // generation, and any other status loads the chunk's file at once. If reading
                    // throws, the chunk waits in the load queue with needsToLoad set, which also
                    // keeps it out of saving.
                    if (allChunks2D.TryGetValue(new CPosition2(chunkPos.x / CChunk.blockAxisSize, chunkPos.z / CChunk.blockAxisSize), out var statuses))
                    {
                        GeneratorStatus status = CUtility.SafeGet(statuses, chunkPos.y / chunkSize);
                        // A slot above the column's list (None) has no chunk yet either.
                        if (status == GeneratorStatus.NotGenerated || status == GeneratorStatus.None)
                        {
                            chunk.SetStatus(GeneratorStatus.NeedsToGenerate);
                        }
                        else
                        {
                            chunk.SetStatus(status);
                            try
                            {
                                CSerializedChunk serializedChunk = CCraftingDead.Instance.storage.LoadChunkFromDisk(chunkPos, SupportBinnarySave, CompressionMethod);
                                CreateBlocksFromSave(serializedChunk, chunkPos, pSource, chunk);
                            }
                            catch
                            {
                                chunk.needsToLoad = true;
                                AddChunkToLoadQueue(chunkPos, pSource);
                            }
                        }
                    }
                    else
                    {
                        chunk.SetStatus(GeneratorStatus.NeedsToGenerate);
                    }
                }
            }
            else if (!chunk.processed && CConfigTerrain.CanSetProcessedState(pSource))
            {
                // An existing chunk not yet processed becomes Generated when the source allows it.
                chunk.SetStatus(GeneratorStatus.Generated);
            }

            //vytvarame z globalnych suradnic lokalne
            CPosition3 lPos = chunk.position;
            // World to local: block (23,10,-3) in the chunk at (20,10,-10) becomes (3,0,7).
            lPos.x = x - lPos.x;
            lPos.y = y - lPos.y;
            lPos.z = z - lPos.z;

            // On an occupied slot, the POI generator, disk loader and god mode overwrite it. The
            // POI terrain pass removes only plants and mushrooms and otherwise still goes on to
            // SetBlock. Every other source gives up with null.
            if (chunk.HasBlockAt(lPos))
            {
                switch (pSource)
                {
                    case ESource.PoiGenerator:
                    case ESource.DiskLoader:
                    case ESource.PlayerGod:
                        chunk.RemoveBlock(lPos, pSource);
                        break;
                    case ESource.PoiTerrainGenerator:
                        var existingBlock = chunk.GetBlock(lPos, false, false);
                        if (CConfigBlocks.IsBlockPlantOrMushroom(existingBlock.type))
                        {
                            chunk.RemoveBlock(lPos, pSource);
                        }
                        break;
                    default:
                        return null;
                }
            }

            CBlock createBlock = chunk.SetBlock(pBlockData, lPos, pDirectionInfo, pSource, pHealth);

            switch (pBlockData.type)
            {
                case EBlockType.Water01:
                    // Water on a chunk face also flags the touching neighbour chunk for an update.
                    UpdateNearNeighbourChunks(chunkPos, lPos);
                    break;
            }

            // The chunk is always flagged for a mesh update. Saving is flagged only for changes
            // that did not come from disk and not in the editor map mode.
            chunk.UpdateNext();

            if (pSource != ESource.DiskLoader && pSource != ESource.InitDiskLoader && gameMode != CCraftingDead.EGameMode.EditorMap)
            {
                chunk.SaveNext();
            }

            return createBlock;
        }
        #endregion

        /// <summary>
        /// Statuses are kept per column (chunk indices x,z) in a list indexed by chunk height. An
        /// unseen column gets a new list, and SafeSet writes the slot at index y.
        /// </summary>
        public void SetChunkGeneratorStatus(CPosition3 pChunkPos, GeneratorStatus pValue)
        {
            CPosition2 convertedChunkPosition = new CPosition2(pChunkPos.x / CChunk.blockAxisSize, pChunkPos.z / CChunk.blockAxisSize);
            int y = pChunkPos.y / CChunk.blockAxisSize;
            if (allChunks2D.TryGetValue(convertedChunkPosition, out var statuses))
            {
                CUtility.SafeSet(statuses, y, pValue);
            }
            else
            {
                statuses = new List<GeneratorStatus>();
                CUtility.SafeSet(statuses, y, pValue);
                allChunks2D.Add(convertedChunkPosition, statuses);
            }
        }
        /// <summary>
        /// Only the top entry of a column may go. A height below the last index returns false, the
        /// last index is removed and returns true, and higher indices or an unknown column return
        /// true unchanged. With 4 entries: y 2 gives false, y 3 removes, y 5 gives true.
        /// </summary>
        public bool TryRemoveChunkGeneratorStatus(CPosition3 pChunkPos)
        {
            CPosition2 convertedChunkPosition = new CPosition2(pChunkPos.x / CChunk.blockAxisSize, pChunkPos.z / CChunk.blockAxisSize);
            if (allChunks2D.TryGetValue(convertedChunkPosition, out var statuses))
            {
                int lastIndex = statuses.Count - 1;

                int y = pChunkPos.y / CChunk.blockAxisSize;
                if (y < lastIndex)
                    return false;

                if (y == lastIndex)
                {
                    statuses.RemoveAt(y);
                }
            }
            return true;
        }


        /// <summary>
        /// Unknown columns and heights past the list read as NotGenerated.
        /// </summary>
        public GeneratorStatus GetChunkGeneratorStatus(CPosition3 pChunkPos)
        {
            CPosition2 chunkPos2D = new CPosition2(pChunkPos.x / CChunk.blockAxisSize, pChunkPos.z / CChunk.blockAxisSize);
            int y = pChunkPos.y / CChunk.blockAxisSize;
            if (allChunks2D.TryGetValue(chunkPos2D, out var statuses) && y < statuses.Count)
            {
                return CUtility.SafeGet(statuses, y);
            }
            return GeneratorStatus.NotGenerated;
        }


        /// <summary>
        /// Local indices 0 and 9 are treated as faces, and each loaded neighbour across such a face
        /// gets UpdateNext. A block at (0,9,4) updates the left and upper neighbours.
        /// </summary>
        private void UpdateNearNeighbourChunks(CPosition3 pChunkPos, CPosition3 pBlockPos)
        {
            pChunkPos = pChunkPos / CChunk.blockAxisSize;
            if (pBlockPos.x == 0)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.left, out CChunk l);
                if (l)
                    l.UpdateNext();
            }
            if (pBlockPos.x == 9)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.right, out CChunk r);
                if (r)
                    r.UpdateNext();
            }
            if (pBlockPos.y == 0)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.down, out CChunk d);
                if (d)
                    d.UpdateNext();
            }
            if (pBlockPos.y == 9)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.up, out CChunk u);
                if (u)
                    u.UpdateNext();
            }
            if (pBlockPos.z == 0)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.back, out CChunk b);
                if (b)
                    b.UpdateNext();
            }
            if (pBlockPos.z == 9)
            {
                currentChunks.TryGetValue(pChunkPos + CPosition3.forward, out CChunk f);
                if (f)
                    f.UpdateNext();
            }
        }

        /// <summary>
        /// Instantiates the chunk prefab under chunkContainer and returns its CChunk component.
        /// </summary>
        public CChunk CreateNewChunk()
        {
            var go = Instantiate(chunkPrefabGO);
            go.transform.SetParent(chunkContainer);

            return go.GetComponent<CChunk>();
        }
        /// <summary>
        /// Takes pool id 68 from poolManager with the flag true, moves it to the position and
        /// returns its GameObject. ReturnObjectToPool gives it back.
        /// </summary>
        public GameObject CreateLight(Vector3 pPosition)
        {
            CObjectsPoolId light = poolManager.Get<CObjectsPoolId>(68, true);
            light.transform.position = pPosition;
            return light.gameObject;
        }


        /// <summary>
        /// Passes the object back to poolManager with the flag false.
        /// </summary>
        public void ReturnObjectToPool(GameObject pLight)
        {
            poolManager.Return(pLight, false);
        }

        /// <summary>
        /// metóda pre zmazanie Chunku a uvoľnenie pamäti
        /// </summary>
        /// <param name="pChunk">Daný chunk na zmazanie</param>
        public void RemoveChunk(CChunk pChunk)
        {
            // NPCs in the chunk are removed first. The chunk is then disabled, its index key
            // removed and the chunk handed back to the recycler pool. The last-lookup cache is not
            // cleared here; it returns a cached chunk only while that chunk's GameObject is
            // active.
            CGameController.Instance.npcManager.RemoveNpcsAtChunk(pChunk.position);
            pChunk.Disable();

            CPosition3 chunkPos = pChunk.position / CChunk.blockAxisSize;
            currentChunks.Remove(chunkPos);
            chunkRecycler.AddChunkToPool(pChunk);
        }
    }
}
