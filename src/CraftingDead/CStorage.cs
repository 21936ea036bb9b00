/*
 * Reads and writes a world's files on disk: save games under persistentDataPath/Saves, editor maps
 * under persistentDataPath/Maps or an assigned override, and POI data under the project's
 * Resources/POIData folder. SetWorldName must run before the save-game load and save methods,
 * because they read the path fields it fills, while the map variants build their paths from the
 * world name passed in. Serialized data is written through SaveSerializableData, which runs
 * saveCallback on the thread controller or inline. By default, save-game writes target "_tmp"
 * files that are then moved onto the real names. A rename runs on the thread controller and sets
 * worldRenamed, so save callbacks that run while it is set write into the new folder until
 * renamedFinished clears it. Listing the worlds also deletes folders that fail its checks.
 */
using SolvoTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace CraftingDead
{
    public class CStorage
    {
        /// <summary>
        /// Entry returned by GetSavedWorlds: the folder name, the last write time of its "world"
        /// file, and isSave, which is true for a folder under Saves and false for one under Maps.
        /// </summary>
        public struct SFileInfo
        {
            public string name;
            public DateTime lastModified;

            public bool isSave;

            public SFileInfo(string pName, DateTime pLastModified, bool pIsSave = true)
            {
                this.name = pName;
                this.lastModified = pLastModified;
                this.isSave = pIsSave;
            }
        }

        /// <summary>
        /// Override for mapFolderName; while it is exactly string.Empty, the getter falls back to
        /// persistentDataPath/Maps.
        /// </summary>
        private static string _mapFolderName = string.Empty;

        /// <summary>
        /// Current world folder with a trailing "/", filled by SetWorldName. File and chunk paths
        /// are formed by plain concatenation onto it, so the slash must stay.
        /// </summary>
        public string actualWorldFolderName;

        /// <summary>
        /// Final and "_tmp" paths for the three per-world files, all derived in SetWorldName.
        /// saveCallback turns a "_tmp" path into its final one by dropping the last four
        /// characters.
        /// </summary>
        private string actualWorldFileName;
        private string actualPlayerFileName;
        private string actualNpcFileName;
        private string tempWorldFileName;
        private string tempPlayerFileName;
        private string tempNpcFileName;
        /// <summary>
        /// Set by renameWorldCallback after the folder move and cleared by renamedFinished. While
        /// it is true, saveCallback rewrites each target path into the current folder through
        /// GetNewSaveFile.
        /// </summary>
        private bool worldRenamed;
        private CThreadController threadManager;

        /// <summary>
        /// Static copy of Application.persistentDataPath, taken by the constructor. saveFolderName
        /// reads Unity directly while this is still null or empty.
        /// </summary>
        private static string persistentDataPath;

        public const string savePOIResourcesFolderName = "POIData/";

        public CStorage()
        {
            // Takes threadManager from the CCraftingDead singleton; async saves and renames are
            // queued through that controller.
            this.threadManager = CSingleton<CCraftingDead>.Instance.threadManager;
            persistentDataPath = UnityEngine.Application.persistentDataPath;
        }

        public static string saveFolderName
        {
            get
            {
                // Example: with persistentDataPath "/data" this yields "/data/Saves", with
                // Path.Combine choosing the platform separator.
                return Path.Combine(string.IsNullOrEmpty(persistentDataPath) ? UnityEngine.Application.persistentDataPath : persistentDataPath, "Saves");
            }
        }

        public static string mapFolderName
        {
            get
            {
                // Only an exact empty string selects the default; assigning null through the
                // setter makes the getter return null.
                if (CStorage._mapFolderName == string.Empty)
                    return Path.Combine(UnityEngine.Application.persistentDataPath, "Maps");
                else
                    return CStorage._mapFolderName;
            }
            set
            {
                _mapFolderName = value;
            }
        }

        public static string savePOIFolderName
        {
            get
            {
                // Built by "/" concatenation. The trailing part matches
                // savePOIResourcesFolderName, which LoadPoi uses as its prefix.
                return UnityEngine.Application.dataPath + "/Resources/" + "POIData/";
            }
        }

        /// <summary>
        /// Create paths for new world
        /// </summary>
        public void SetWorldName(string pWorldName, bool isSave = true)
        {
            // Example: pWorldName "Alpha" with isSave gives "<Saves>/Alpha/", so the world file
            // becomes "<Saves>/Alpha/world" and its temp file "<Saves>/Alpha/world_tmp". With
            // isSave false, the same names sit under mapFolderName. Nothing is created on disk
            // here.
            if (isSave) actualWorldFolderName = CStorage.saveFolderName + "/" + pWorldName + "/";
            else actualWorldFolderName = mapFolderName + "/" + pWorldName + "/";
            actualWorldFileName = actualWorldFolderName + "world";
            actualPlayerFileName = actualWorldFolderName + "player";
            actualNpcFileName = actualWorldFolderName + "NPC";
            tempWorldFileName = actualWorldFolderName + "world_tmp";
            tempPlayerFileName = actualWorldFolderName + "player_tmp";
            tempNpcFileName = actualWorldFolderName + "NPC_tmp";
        }

        /// <summary>
        /// Get new save path
        /// </summary>
        public string GetNewSaveFile(string oldFile)
        {
            // Keeps the text after the last '/' and prefixes the current folder. For example,
            // "<Saves>/Old/player_tmp" becomes "<Saves>/New/player_tmp" once the folder points to
            // New. With no '/' at all, LastIndexOf gives -1 and the whole name is kept.
            return actualWorldFolderName + oldFile.Substring(oldFile.LastIndexOf('/') + 1);
        }

        public void SetNewWorldName(string pWorldName)
        {
            // oldName is the folder path as it stands now, and newName is a bare world name. The
            // path fields change only when renameWorldCallback runs on the thread controller, not
            // when this method returns.
            RenameWorldArgs param = new RenameWorldArgs() { oldName = actualWorldFolderName, newName = pWorldName, storage = this };
            threadManager.InvokeAsync(CStorage.renameWorldCallback, param);
        }

        /// <summary>
        /// Collects every missing item before deciding, so one log line names them all, e.g. "Save
        /// X - missing files: ok world , chunks: 12". A zero-length player, world or NPC file
        /// counts as missing; the "ok" marker only has to exist.
        /// </summary>
        private bool CheckSaveValidity(string directory)
        {
            string error = "Save " + directory + " - missing files: ";
            bool good = true;
            if (!File.Exists(directory + "/ok"))
            {
                error += "ok ";
                good = false;
            }
            FileInfo fileInfo = new FileInfo(directory + "/player");
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                error += "player ";
                good = false;
            }
            fileInfo = new FileInfo(directory + "/world");
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                error += "world ";
                good = false;
            }
            fileInfo = new FileInfo(directory + "/NPC");
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                error += "npc ";
                good = false;
            }
            if (!good)
            {
                DirectoryInfo di = new DirectoryInfo(directory);
                error += ", chunks: " + di.GetFiles("chunk_*").Length;
                CDebug.LogError(error);
            }
            return good;
        }

        public Dictionary<CPosition3, CSerializedChunk> GetSavedChunks(string pWorldName, bool pBinnary, CompressionMethod pCompressionMethod)
        {
            return this.GetSavedChunksByPattern(pWorldName, pBinnary, pCompressionMethod, "chunk_*");
        }

        public Dictionary<CPosition3, CSerializedChunk> GetSavedChunks(CPosition2 pPosition2D, string pWorldName, bool pBinnary, CompressionMethod pCompressionMethod)
        {
            // Matches every height in one column: position (3, 5) gives "chunk_3,*,5", so
            // pPosition2D.y is matched against the file name's third coordinate.
            return this.GetSavedChunksByPattern(pWorldName, pBinnary, pCompressionMethod, "chunk_" + pPosition2D.x + "," + "*" + "," + pPosition2D.y);
        }

        private Dictionary<CPosition3, CSerializedChunk> GetSavedChunksByPattern(string pWorldName, bool pBinnary, CompressionMethod pCompressionMethod, string pPattern)
        {
            // Reads from Saves/pWorldName, not from actualWorldFolderName or a map folder; a
            // folder that does not exist gives an empty dictionary.
            string dir = Path.Combine(CStorage.saveFolderName, pWorldName);
            // Keys are compared through CPosition3Comparer rather than by default equality.
            Dictionary<CPosition3, CSerializedChunk> chunks = new Dictionary<CPosition3, CSerializedChunk>(new CPosition3Comparer());
            if (Directory.Exists(dir))
            {
                FileInfo[] chunkfiles = new DirectoryInfo(dir).GetFiles(pPattern);
                foreach (FileInfo file in chunkfiles)
                {
                    // Substring(6) strips "chunk_", so "chunk_2,16,-1" splits into "2", "16" and
                    // "-1". A name not in this form makes int.Parse throw, which aborts the whole
                    // load with no partial result.
                    string[] chunkPos = file.Name.Substring(6).Split(','); // chunk_X,Y,Z

                    CPosition3 position = new CPosition3(int.Parse(chunkPos[0]), int.Parse(chunkPos[1]), int.Parse(chunkPos[2]));
                    CSerializedChunk data = CSerializedChunk.Load(file.FullName, pBinnary, pCompressionMethod);
                    chunks.Add(position, data);
                }
            }

            return chunks;
        }

        /// <summary>
        /// Save folders are listed first and win over a map of the same name. Listing also deletes
        /// invalid save folders and map folders without an "ok" marker, recursively.
        /// </summary>
        public List<SFileInfo> GetSavedWorlds()
        {
            List<SFileInfo> worlds = new List<SFileInfo>();

            if (Directory.Exists(CStorage.saveFolderName))
            {
                string[] saveNames = Directory.GetDirectories(CStorage.saveFolderName);
                foreach (string name in saveNames)
                {
                    if (CheckSaveValidity(name))
                    {
                        DirectoryInfo dinfo = new DirectoryInfo(name);
                        // CheckSaveValidity has just confirmed that a non-empty "world" file
                        // exists, so GetFiles returns it at index 0.
                        worlds.Add(new SFileInfo(dinfo.Name, dinfo.GetFiles("world")[0].LastWriteTime, true));
                    }
                    else
                    {
                        Directory.Delete(name, true);
                    }
                }
            }

            if (Directory.Exists(CStorage.mapFolderName))
            {
                string[] mapNames = Directory.GetDirectories(CStorage.mapFolderName);
                foreach (string name in mapNames)
                {
                    // A map only needs its "ok" marker; the player, world and NPC checks used for
                    // saves don't apply.
                    if (File.Exists(name + "/ok"))
                    {
                        DirectoryInfo dinfo = new DirectoryInfo(name);
                        bool foundDup = false;
                        // The scan runs to the end even after a match; any equal name marks the
                        // map as a duplicate.
                        for (int i = 0; i < worlds.Count; i++)
                        {
                            if (worlds[i].name.Equals(dinfo.Name))
                                foundDup = true;
                        }
                        if (!foundDup)
                        {
                            // A map that has the marker but no "world" file makes GetFiles return
                            // an empty array, so [0] throws. The warning is logged, and the map
                            // stays on disk but is left out of the list.
                            try
                            {
                                worlds.Add(new SFileInfo(dinfo.Name, dinfo.GetFiles("world")[0].LastWriteTime, false));
                            }
                            catch(Exception e)
                            {
                                Debug.LogWarning("CStorage: Mapa je pozkozena: " + e.Message);
                            }
                            
                        }
                    }
                    else
                    {
                        Directory.Delete(name, true);
                    }
                    
                }
            }

            return worlds;
        }

        /// <summary>
        /// Tests only that the folder exists, not that it passes CheckSaveValidity.
        /// </summary>
        public static bool WorldExistOnDisk(string pName, bool isSave = true)
        {
            if (isSave) return Directory.Exists(CStorage.GetWorldFolderName(pName));
            else return Directory.Exists(CStorage.GetMapFolderName(pName));
        }

        private static string GetWorldFolderName(string pWorldName)
        {
            // Same trailing-slash form that SetWorldName builds, so callers append file names
            // directly.
            return CStorage.saveFolderName + "/" + pWorldName + "/";
        }

        private static string GetMapFolderName(string pWorldName)
        {
            return CStorage.mapFolderName + "/" + pWorldName + "/";
        }

        private static string GetChunkFileName(CPosition3 pChunkLocation)
        {
            // Produces "chunk_x,y,z", the form GetSavedChunksByPattern parses back; (2,16,-1)
            // gives "chunk_2,16,-1".
            return CStringBuilder.Instance.ToString("chunk_", pChunkLocation.x, ",", pChunkLocation.y, ",", pChunkLocation.z);
        }

        private string GetChunkFullFileName(CPosition3 pChunkLocation)
        {
            // Same name as GetChunkFileName, prefixed with the current world folder, so its result
            // depends on SetWorldName.
            return CStringBuilder.Instance.ToString(this.actualWorldFolderName, "chunk_", pChunkLocation.x, ",", pChunkLocation.y, ",", pChunkLocation.z);
        }

        /// <summary>
        /// Only IOException is caught, which includes DirectoryNotFoundException for a folder that
        /// isn't there. Other failures, such as UnauthorizedAccessException, propagate to the
        /// caller.
        /// </summary>
        public static void DeleteSave(string pWorldName, bool isSave = true)
        {
            string foldername;
            if (isSave) foldername = CStorage.GetWorldFolderName(pWorldName);
            else foldername = CStorage.GetMapFolderName(pWorldName);
            try
            {
                Directory.Delete(foldername, true);
                CDebug.Log("Removed " + pWorldName);
            }
            catch (IOException ex)
            {
                CDebug.LogError("Cannot remove " + pWorldName + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Directory.GetDirectories throws when the Saves folder does not exist. A failed delete
        /// stops the loop, with the earlier folders already removed.
        /// </summary>
        public static void DeleteAllSaves()
        {
            string[] directories = Directory.GetDirectories(CStorage.saveFolderName);
            foreach (string folder in directories)
            {
                Directory.Delete(folder, true);
                CDebug.Log("Removed " + folder);
            }
        }

        /// <summary>
        /// Behaves like DeleteAllSaves over mapFolderName, and throws the same way when that folder
        /// does not exist.
        /// </summary>
        public static void DeleteAllMaps()
        {
            string[] directories = Directory.GetDirectories(CStorage.mapFolderName);
            foreach (string folder in directories)
            {
                Directory.Delete(folder, true);
                CDebug.Log("Removed " + folder);
            }
        }

        /// <summary>
        /// EditorLoadMap selects map paths (isSave false) for all three files; the writes are
        /// issued in the order world, player, NPC.
        /// </summary>
        public void SaveGame(bool pAsync, bool pUseTempFiles = true)
        {
            CWorld world = CSingleton<CGameController>.Instance.world;
            this.SaveWorld(world, !(world.EditorLoadMap), pAsync, pUseTempFiles);
            this.SavePlayer(world.worldName, !(world.EditorLoadMap), pAsync, pUseTempFiles);
            this.SaveNPCs(world.worldName, !(world.EditorLoadMap), pAsync, pUseTempFiles);
        }

        public void SaveWorld(CWorld pWorld, bool isSave = true, bool pAsync = true, bool pUseTempFile = true)
        {
            CSerializedWorld data = pWorld.Save();
            string dest;
            // Map targets ignore pUseTempFile and are written straight to their final name.
            if (isSave) dest = pUseTempFile ? tempWorldFileName : actualWorldFileName;
            else dest = CStorage.GetMapFolderName(pWorld.worldName) + "world";
            SaveSerializableData(dest, data, pAsync);
        }

        public void CreateWorldFolder(string pWorldName, bool isSave = true)
        {
            string path;
            // The save path comes from actualWorldFolderName, so SetWorldName must run first;
            // pWorldName is used only for maps.
            if (isSave) path = actualWorldFolderName;
            else path = CStorage.GetMapFolderName(pWorldName);

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public void CheckMapFolder()
        {
            if (!Directory.Exists(mapFolderName))
                Directory.CreateDirectory(mapFolderName);
        }

        /// <summary>
        /// Writes the "ok" marker that GetSavedWorlds requires; a folder without it is deleted on
        /// the next listing.
        /// </summary>
        public void OnWorldGenerated(string pWorldName, bool isSave = true)
        {
            string file;
            if (isSave)
            {
                file = actualWorldFolderName + "ok";
            }
            else file = CStorage.GetMapFolderName(pWorldName) + "ok";
            // Writes directly to the final files, because no real file exists yet for
            // File.Replace to replace. A new map is saved too, for LoadMap to read.
            SaveGame(true, false);

            // File.Create returns an open stream. Disposing it closes the handle and leaves an
            // empty file, and its presence is all the checks look at.
            File.Create(file).Dispose();
        }

        public void LoadWorld(string pWorldName, bool isSave = true)
        {
            string path;
            if (isSave) path = actualWorldFileName;
            else path = CStorage.GetMapFolderName(pWorldName) + "world";
            // A missing file returns silently and leaves the game state untouched, while a file
            // that loads as null sends the game back to the main menu.
            if (!File.Exists(path)) return;
            CSerializedWorld data = CSerializedWorld.Load(path);
            if (data == null)
            {
                Debug.LogError("Can not load world, attempting to restart...");
                CSingleton<CCraftingDead>.Instance.LoadMainMenuScene();
                return;
            }
            
            // Applies the texture pack, game mode, world contents and then the day cycle.
            // plannedActions is passed only for data version 12 or later; older saves pass null.
            CSingleton<CGameController>.Instance.spriteCache.SetTexturePack(data.texturePack);
            CSingleton<CGameController>.Instance.OnGameLoaded(data.gameMode);
            CSingleton<CGameController>.Instance.world.Load(pWorldName, data);
            CSingleton<CGameController>.Instance.dayController.Init(data.seconds, data.isDay, data.dayCount, data.version >= 12 ? data.plannedActions : null);
        }
        
        public void SavePlayer(string pWorldName, bool isSave = true, bool pAsync = true, bool pUseTempFile = true)
        {
            string file;
            // As in SaveWorld, map targets skip the temp file.
            if (isSave) file = pUseTempFile ? tempPlayerFileName : actualPlayerFileName;
            else file = CStorage.GetMapFolderName(pWorldName) + "player";
            
            CSerializedPlayer data = CSingleton<CGameController>.Instance.playerManager.Save();
            SaveSerializableData(file, data, pAsync);
        }

        public void LoadPlayer(string pWorldName, bool isSave = true)
        {
            string path;
            if (isSave) path = actualPlayerFileName;
            else path = CStorage.GetMapFolderName(pWorldName) + "player";
            // Same missing-file and null handling as LoadWorld.
            if (!File.Exists(path)) return;
            CSerializedPlayer data = CSerializedPlayer.Load(path);
            if (data == null)
            {
                Debug.LogError("Can not load player, attempting to restart...");
                CSingleton<CCraftingDead>.Instance.LoadMainMenuScene();
                return;
            }
            CSingleton<CGameController>.Instance.playerManager.Load(data);
        }

        public void SaveNPCs(string pWorldName, bool isSave = true, bool pAsync = true, bool pUseTempFile = true)
        {
            string file;
            if (isSave) file = pUseTempFile ? tempNpcFileName : actualNpcFileName;
            else file = CStorage.GetMapFolderName(pWorldName) + "NPC";

            SerializedNPCs data = CSingleton<CGameController>.Instance.npcManager.Save();
            SaveSerializableData(file, data, pAsync);
        }

        /// <summary>
        /// pVersion is handed to npcManager.Load unchanged, so callers supply the version of the
        /// save being read.
        /// </summary>
        public void LoadNPCs(string pWorldName, int pVersion, bool isSave = true)
        {
            string path;
            if (isSave) path = actualNpcFileName;
            else path = CStorage.GetMapFolderName(pWorldName) + "NPC";
            if (!File.Exists(path)) return;
            SerializedNPCs data = SerializedNPCs.Load(path);
            if (data == null)
            {
                Debug.LogError("Can not load NPCs, attempting to restart...");
                CSingleton<CCraftingDead>.Instance.LoadMainMenuScene();
                return;
            }
            CSingleton<CGameController>.Instance.npcManager.Load(data, pVersion);
        }

        /// <summary>
        /// Looks only in actualWorldFolderName, never in a map folder.
        /// </summary>
        public bool IsChunkInDisk(CPosition3 pos)
        {
            string path = actualWorldFolderName + CStorage.GetChunkFileName(pos);
            return File.Exists(path);
        }

        /// <summary>
        /// Returns null when the chunk file is missing, without throwing.
        /// </summary>
        public CSerializedChunk LoadChunkFromDisk(CPosition3 pos, bool pBinnary, CompressionMethod pCompressionMethod)
        {
            string path = this.GetChunkFullFileName(pos);
            if (File.Exists(path))
            {
                return CSerializedChunk.Load(path, pBinnary, pCompressionMethod);
            }
            else return null;
        }

        public void SaveChunk(CChunk pChunk, string pWorldName, bool pBinnary, bool isSave = true, bool pAsync = true)
        {
            string path;
            // Save chunks use the chunk's own saveFileName, and map chunks use the name built from
            // its position. Chunk writes never go through a "_tmp" file.
            if (isSave) path = actualWorldFolderName + pChunk.saveFileName;
            else path = CStorage.GetMapFolderName(pWorldName) + CStorage.GetChunkFileName(pChunk.position);
            
            CSerializedChunk data = pChunk.CreateSaveData();
            SaveSerializableData(path, data, pAsync);
        }

        /// <summary>
        /// Walks the column from the top down, from index length to 0, where length =
        /// min(MaxWorldSizeChunks.y, pChunksMap.Count - 1). For example, 5 entries and a maximum of
        /// 8 give indices 4 to 0, with y = i * chunkSize. Entries marked None are skipped.
        /// </summary>
        public void LoadVerticalChunks(int pChunkPosX, int pChunkPosZ, List<GeneratorStatus> pChunksMap, CWorld pWorld,
            ESource pSource, bool pBinnary, CompressionMethod pCompressionMethod, bool isSave, CChunkGenerator pChunkGenerator)
        {
            CPosition3 chunkPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);
            int length = Math.Min(pWorld.MaxWorldSizeChunks.y, pChunksMap.Count - 1);
            for (int i = length; i >= 0; i--)
            {
                chunkPosition.y = i * pWorld.chunkSize;
                GeneratorStatus status = pChunksMap[i];
                if (status == GeneratorStatus.None)
                {
                    continue;
                }

                try
                {
                    this.LoadChunk(pWorld, chunkPosition, pSource, isSave, pBinnary, pCompressionMethod);
                }
                catch
                {
                    // Only a thrown exception queues the chunk for generation with its recorded
                    // status; a missing file makes LoadChunk return false, which this loop
                    // ignores.
                    pWorld.AddPositionToGenerateQueue(chunkPosition, pSource, status, pChunkGenerator, false);
                }
            }
        }

        public bool LoadChunkFromMap(CWorld pWorld, CPosition3 pChunkPosition, ESource pSource, 
            bool pBinnary, CompressionMethod pCompressionMethod)
        {
            return this.LoadChunk(pWorld, pChunkPosition, pSource, false, pBinnary, pCompressionMethod);
        }

        public bool LoadChunkFromSave(CWorld pWorld, CPosition3 pChunkPosition, ESource pSource,
            bool pBinnary, CompressionMethod pCompressionMethod)
        {
            return this.LoadChunk(pWorld, pChunkPosition, pSource, true, pBinnary, pCompressionMethod);
        }

        /// <summary>
        /// Returns false without touching the world when the file is missing. Exceptions from
        /// loading or from building blocks propagate to the caller.
        /// </summary>
        private bool LoadChunk(CWorld pWorld, CPosition3 pChunkPosition, ESource pSource, 
            bool isSave, bool pBinnary, CompressionMethod pCompressionMethod)
        {
            string path;
            if (isSave) path = this.GetChunkFullFileName(pChunkPosition);
            else path = CStorage.GetMapFolderName(pWorld.worldName) + CStorage.GetChunkFileName(pChunkPosition);

            if (File.Exists(path))
            {
                CSerializedChunk data = CSerializedChunk.Load(path, pBinnary, pCompressionMethod);
                pWorld.CreateBlocksFromSave(data, pChunkPosition, pSource);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collects names from .txt and .bytes files with the extension removed, so a POI stored in
        /// both formats appears twice.
        /// </summary>
        public List<string> GetSavedPOI()
        {
            List<string> list = new List<string>();

            if (Directory.Exists(savePOIFolderName))
            {
                string[] files = Directory.GetFiles(savePOIFolderName, "*.txt", SearchOption.TopDirectoryOnly);
                foreach (string f in files)
                    list.Add(Path.GetFileNameWithoutExtension(f));
                files = Directory.GetFiles(savePOIFolderName, "*.bytes", SearchOption.TopDirectoryOnly);
                foreach (string f in files)
                    list.Add(Path.GetFileNameWithoutExtension(f));
            }

            return list;
        }

        public List<string> GetSavedMaps()
        {
            List<string> list = new List<string>();

            if (Directory.Exists(CStorage.mapFolderName))
            {
                string[] directories = Directory.GetDirectories(CStorage.mapFolderName);
                foreach (string dir in directories)
                    list.Add(new DirectoryInfo(dir).Name);
            }

            return list;
        }

        /// <summary>
        /// The extension follows pData.binnary, and the write is synchronous.
        /// </summary>
        public void SavePoi(CSerializedPoi pData, string pPoiName)
        {
            string ext;
            if (pData.binnary)
                ext = ".bytes";
            else
                ext = ".txt";
            SaveSerializableData(CStorage.savePOIFolderName + pPoiName + ext, pData, false);
        }

        public static CSerializedPoi LoadPoi(string pPoiName)
        {
            // Passes "POIData/" plus the name, with no extension, to CSerializedPoi.Load, whereas
            // SavePoi writes to a full path with an extension.
            return CSerializedPoi.Load(savePOIResourcesFolderName + pPoiName);
        }

        /// <summary>
        /// A null target or the debug readOnly flag drops the write silently. The args carry this
        /// instance so the static callback can read worldRenamed.
        /// </summary>
        private void SaveSerializableData(string pSaveFile, JsonSerializableBase pClass, bool pAsync = true)
        {
            if (pSaveFile == null || CScriptableSingleton<CConfigDebug>.Instance.readOnly) return;
            SaveArgs param = new SaveArgs() { data = pClass, fileName = pSaveFile, storage = this };

            // With pAsync false, the callback runs on the calling thread and returns only after
            // the file is written and any "_tmp" move has been done or its failure logged.
            if (pAsync)
                this.threadManager.InvokeAsync(CStorage.saveCallback, param);
            else
                CStorage.saveCallback(param);
        }

        private struct RenameWorldArgs
        {
            public string oldName;
            public string newName;
            public CStorage storage;
        }

        private struct SaveArgs
        {
            public JsonSerializableBase data;
            public string fileName;
            public CStorage storage;
        }

        /// <summary>
        /// Shared by every write: it redirects the path if a rename is in progress, has the data
        /// object write itself, then moves a "_tmp" result onto its final name.
        /// </summary>
        private static readonly WaitCallback saveCallback = new WaitCallback((object param) =>
        {
            SaveArgs args = (SaveArgs)param;

            // The flag is read when the callback runs, not when it was queued.
            if (args.storage.worldRenamed) args.fileName = args.storage.GetNewSaveFile(args.fileName);

            args.data.Save(args.fileName);

            // Temp files replace their real counterpart (or take its place when there is none)
            // only after a full write, so a crash mid-write leaves the previous file intact. A
            // failed replace, such as a locked destination, is logged and leaves the "_tmp" file.
            if (args.fileName.EndsWith("_tmp"))
            {
                // For example, "<folder>/player_tmp" becomes "<folder>/player".
                string destName = args.fileName.Substring(0, args.fileName.Length - 4);
                try
                {
                    File.Move(args.fileName, destName, true);
                }
                catch (Exception e)
                {
                    CDebug.LogError("Cannot replace " + destName + " (" + e.Message + ")");
                }
            }
        });

        /// <summary>
        /// Applies the new name to the path fields first, then moves the folder only if the path
        /// actually changed.
        /// </summary>
        private static readonly WaitCallback renameWorldCallback = new WaitCallback((object param) =>
        {
            RenameWorldArgs args = (RenameWorldArgs)param;

            args.storage.SetWorldName(args.newName, true);

            // Compares full folder paths; renaming to the current name produces the same string
            // and stops here.
            if (args.oldName == args.storage.actualWorldFolderName) return;

            CDebug.Log("World renaming begin");
            // worldRenamed is set only after this move returns.
            Directory.Move(args.oldName, args.storage.actualWorldFolderName);
            args.storage.worldRenamed = true;
            
            // renamedFinished is queued on the thread controller and clears the flag when it runs.
            args.storage.threadManager.AddToAsyncThread(CStorage.renamedFinished, args.storage);
        });

        private static readonly WaitCallback renamedFinished = new WaitCallback((object param) =>
        {
            CDebug.Log("World renaming end");
            ((CStorage)param).worldRenamed = false;
        });
    }
}
