/*
 * JSON save record for world-level state: generation settings, generator statuses per 2D map
 * position, door states, chests, bed and flag positions, and the day cycle. Init creates the lists
 * that Set clears and refills. Set copies from a CWorld and a CDayController and turns each
 * dictionary into parallel key and value lists. Load and Save go through the base class's JSON
 * helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CSerializedWorld : JsonSerializableBase
    {
        /// <summary>
        /// Starts at 12 on every new record, and Set does not change it.
        /// </summary>
        public int version = 12;

        /// <summary>
        /// Copied from the world's chunkVersion. The chunk save path maps such a version to binary
        /// or JSON and to a compression method.
        /// </summary>
        public int chunk_version;

        public List<CPosition2> map2D;
        public List<ulong> map2D_chunkBitArray;

        /// <summary>
        /// map2D_statuses[i] holds the generator statuses for map2D[i].
        /// </summary>
        public List<CSerializedList> map2D_statuses;

        public CCraftingDead.EGameMode gameMode;
        public CTexturePackManager.ETexturePack texturePack;
        public int seed;
        public int chunkSize;
        public CPosition3 minWorldSize;
        public CPosition3 maxWorldSize;
        public CPosition3 mapSize;
        public SMinMax<int> generatorLimits;

        /// <summary>
        /// doors_v[i] is the state of the door at doors_k[i].
        /// </summary>
        public List<CPosition3> doors_k;
        public List<bool> doors_v;

        public float seconds;
        public CSerializedChests serializedChests;
        public List<CPosition3> bedPositions;
        public List<CPosition3> flagPositions;

        public bool isDay;
        public int dayCount;
        public List<CDayController.SDayAction> plannedActions;

        public CSerializedWorld()
        {
        }

        /// <summary>
        /// bedPositions, flagPositions and plannedActions are not created here; Set assigns them.
        /// </summary>
        public CSerializedWorld Init()
        {
            map2D = new List<CPosition2>();
            map2D_statuses = new List<CSerializedList>();
            doors_k = new List<CPosition3>();
            doors_v = new List<bool>();
            serializedChests = new CSerializedChests().Init();
            return this;
        }

        /// <summary>
        /// Needs Init or a loaded record first, because it calls Clear on map2D, map2D_statuses,
        /// the door lists and serializedChests.chests.
        /// </summary>
        public CSerializedWorld Set(CWorld pWorld, CDayController pDayController)
        {
            gameMode = pWorld.GameMode;
            seed = pWorld.Seed;
            chunkSize = pWorld.chunkSize;
            mapSize = pWorld.EditorMapSize;
            minWorldSize = pWorld.MinWorldSizeChunks;
            maxWorldSize = pWorld.MaxWorldSizeChunks;
            generatorLimits = pWorld.generatorLimits;
            chunk_version = pWorld.chunkVersion;

            map2D.Clear();
            map2D_statuses.Clear();
            foreach (KeyValuePair<CPosition2, List<GeneratorStatus>> pair in pWorld.allChunks2D)
            {
                map2D.Add(pair.Key);
                map2D_statuses.Add(new CSerializedList {s = pair.Value});
            }

            doors_k.Clear();
            doors_v.Clear();
            foreach (KeyValuePair<CPosition3, bool> pair in pWorld.doorStateMap)
            {
                doors_k.Add(pair.Key);
                doors_v.Add(pair.Value);
            }

            serializedChests.chests.Clear();
            foreach (KeyValuePair<CPosition3, CObjectChest> pair in pWorld.chestMap)
            {
                // Each chest produces its own record through its Save method, and the map keys are
                // not stored here.
                serializedChests.chests.Add(pair.Value.Save());
            }

            seconds = pDayController.seconds;
            isDay = pDayController.isDay;
            dayCount = pDayController.dayCount;
            // plannedActions, bedPositions and flagPositions share the source lists rather than
            // copying them, so changes made before writing also show up in the file.
            plannedActions = pDayController.plannedActions;

            texturePack = pWorld.texturePack;

            bedPositions = pWorld.bedPositions;
            flagPositions = pWorld.flagPositions;

            return this;
        }

        public static CSerializedWorld Load(string pFilePath)
        {
            return LoadFromJson<CSerializedWorld>(pFilePath);
        }

        public override void Save(string pFilePath)
        {
            SaveToJson(pFilePath);
        }
    }
}
