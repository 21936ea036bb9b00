using SolvoTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Shared helpers: list and dictionary access, neighbour rings, block rotation, vertex light,
    /// hit classification, stream compression and little-endian byte conversion.
    /// </summary>
    public static class CUtility
    {
        /// <summary>
        /// Distance in blocks at which a light source no longer brightens a vertex.
        /// </summary>
        private const float C_LIGHT_RANGE = 7f;

        /// <summary>
        /// A hit with no collider; callers use it as "nothing was hit".
        /// </summary>
        public static readonly RaycastHit emptyHit = new RaycastHit();

        public static readonly Quaternion QuaternionIdentity = Quaternion.identity;

        /// <summary>
        /// Euler angles of a quarter turn around the vertical axis (an open door).
        /// </summary>
        public static readonly Vector3 rotateYPlus90 = new Vector3(0, 90, 0);

        #region Collections
        /// <summary>
        /// Returns the item at pIndex, or the default value when the list is missing or too short.
        /// </summary>
        public static T SafeGet<T>(List<T> pList, int pIndex)
        {
            if (pList == null || pIndex < 0 || pIndex >= pList.Count)
            {
                return default(T);
            }
            return pList[pIndex];
        }

        /// <summary>
        /// Sets the item at pIndex, first growing the list with default values when it is too
        /// short. A negative index is ignored.
        /// </summary>
        public static void SafeSet<T>(List<T> pList, int pIndex, T pValue)
        {
            if (pIndex < 0)
            {
                return;
            }
            while (pList.Count <= pIndex)
            {
                pList.Add(default(T));
            }
            pList[pIndex] = pValue;
        }

        /// <summary>
        /// Pairs keys and values by index. Missing lists give an empty dictionary, extra items of
        /// the longer list are dropped, and a repeated key keeps its last value.
        /// </summary>
        public static Dictionary<K, V> CreateDictionary<K, V>(List<K> pKeys, List<V> pValues, IEqualityComparer<K> pComparer)
        {
            var result = new Dictionary<K, V>(pComparer);
            if (pKeys == null || pValues == null)
            {
                return result;
            }

            int count = Math.Min(pKeys.Count, pValues.Count);
            for (int i = 0; i < count; i++)
            {
                result[pKeys[i]] = pValues[i];
            }
            return result;
        }

        /// <summary>
        /// All positions of the square of half-size pRange around pCenter. Index 0 is the centre,
        /// then ring 1, ring 2, and so on; inside a ring the cells nearest the centre come first.
        /// Range 1 gives 9 positions, range 2 gives 25.
        /// </summary>
        public static CPosition2[] GetNearPositionsToRange(CPosition2 pCenter, int pRange)
        {
            if (pRange < 0)
            {
                pRange = 0;
            }

            int side = 2 * pRange + 1;
            CPosition2[] result = new CPosition2[side * side];
            result[0] = pCenter;
            int index = 1;
            for (int ring = 1; ring <= pRange; ring++)
            {
                // k is the offset along the ring's side; the distance grows with k, so the sides'
                // middles come first and the corners last.
                for (int k = 0; k <= ring; k++)
                {
                    if (k == 0)
                    {
                        result[index++] = new CPosition2(pCenter.x + ring, pCenter.y);
                        result[index++] = new CPosition2(pCenter.x - ring, pCenter.y);
                        result[index++] = new CPosition2(pCenter.x, pCenter.y + ring);
                        result[index++] = new CPosition2(pCenter.x, pCenter.y - ring);
                    }
                    else if (k == ring)
                    {
                        result[index++] = new CPosition2(pCenter.x + ring, pCenter.y + ring);
                        result[index++] = new CPosition2(pCenter.x - ring, pCenter.y + ring);
                        result[index++] = new CPosition2(pCenter.x + ring, pCenter.y - ring);
                        result[index++] = new CPosition2(pCenter.x - ring, pCenter.y - ring);
                    }
                    else
                    {
                        result[index++] = new CPosition2(pCenter.x + ring, pCenter.y + k);
                        result[index++] = new CPosition2(pCenter.x + ring, pCenter.y - k);
                        result[index++] = new CPosition2(pCenter.x - ring, pCenter.y + k);
                        result[index++] = new CPosition2(pCenter.x - ring, pCenter.y - k);
                        result[index++] = new CPosition2(pCenter.x + k, pCenter.y + ring);
                        result[index++] = new CPosition2(pCenter.x - k, pCenter.y + ring);
                        result[index++] = new CPosition2(pCenter.x + k, pCenter.y - ring);
                        result[index++] = new CPosition2(pCenter.x - k, pCenter.y - ring);
                    }
                }
            }
            return result;
        }
        #endregion

        #region Rotation
        /// <summary>
        /// Rotates a point given relative to the block centre by the block's orientation, the same
        /// rotation the chunk uses to find the block's neighbours.
        /// </summary>
        public static Vector3 Rotate(Vector3 pVector, ref SDirectionInfo pDirections)
        {
            return pDirections.GetQuaternion() * pVector;
        }

        public static Vector3 Rotate(float x, float y, float z, ref SDirectionInfo pDirections)
        {
            return Rotate(new Vector3(x, y, z), ref pDirections);
        }

        /// <summary>
        /// Rotates a whole-block offset of a multi-block object the way its model is drawn: first
        /// by the texture direction around the vertical axis, then by the block's orientation. The
        /// result is rounded back to whole blocks.
        /// </summary>
        public static CPosition3 Rotate2(CPosition3 pPosition, ref SDirectionInfo pDirections)
        {
            Vector3 offset = new Vector3(pPosition.x, pPosition.y, pPosition.z);
            offset = Quaternion.Euler(0, ConvertDirectionIntoFloat(pDirections.textureDirection), 0) * offset;
            offset = Rotate(offset, ref pDirections);
            return new CPosition3(Mathf.RoundToInt(offset.x), Mathf.RoundToInt(offset.y), Mathf.RoundToInt(offset.z));
        }

        /// <summary>
        /// Rotates pPoint around pPivot by the Euler angles pAngles (degrees).
        /// </summary>
        public static Vector3 RotateVectorAroundPivot(Vector3 pPoint, Vector3 pPivot, Vector3 pAngles)
        {
            return Quaternion.Euler(pAngles) * (pPoint - pPivot) + pPivot;
        }

        /// <summary>
        /// Rotates a vector by the Euler angles pAngles (degrees).
        /// </summary>
        public static Vector3 RotateVector(Vector3 pVector, Vector3 pAngles)
        {
            return Quaternion.Euler(pAngles) * pVector;
        }

        /// <summary>
        /// The yaw in degrees that faces pDirection: Front 0, Right 90, Back 180, Left 270, with
        /// the same angles as the block config.
        /// </summary>
        public static float ConvertDirectionIntoFloat(EDirection pDirection)
        {
            return CConfigBlocks.GetAngleFromDirection(pDirection);
        }
        #endregion

        /// <summary>
        /// Light of a vertex from 0 (no light source near) to 1 (at a light source). pPosition is
        /// local to the chunk whose world origin is pCurrentChunk; pNearLights are world positions.
        /// Each light fades linearly to nothing at C_LIGHT_RANGE blocks, and the brightest wins.
        /// </summary>
        public static float ComputeLight(Vector3 pPosition, Vector3 pCurrentChunk, List<Vector3> pNearLights)
        {
            if (pNearLights == null || pNearLights.Count == 0)
            {
                return 0f;
            }

            float x = pPosition.x + pCurrentChunk.x;
            float y = pPosition.y + pCurrentChunk.y;
            float z = pPosition.z + pCurrentChunk.z;
            float light = 0f;
            int count = pNearLights.Count;
            for (int i = 0; i < count; i++)
            {
                Vector3 source = pNearLights[i];
                float dx = source.x - x;
                float dy = source.y - y;
                float dz = source.z - z;
                float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                float value = 1f - distance / C_LIGHT_RANGE;
                if (value > light)
                {
                    light = value;
                }
            }
            return light > 1f ? 1f : light;
        }

        #region Hits
        /// <summary>
        /// Says what a hit struck. An NPC or the player gives its IDamageable (no block). Anything
        /// else is looked up as the world block at the struck cell (the hit point pushed slightly
        /// into the surface); a part of a multi-block object gives its parent block. gameObject is
        /// the struck collider's object, e.g. the chunk. A hit without a collider gives none.
        /// </summary>
        public static DamagedObjectInfo GetDamagedObjectInfo(ref RaycastHit pHit, CWorld pWorld)
        {
            Collider collider = pHit.collider;
            if (collider == null)
            {
                return DamagedObjectInfo.none;
            }

            DamagedObjectInfo info = new DamagedObjectInfo { gameObject = collider.gameObject };

            // NPCs and the player carry their IDamageable on the struck object or on a parent of
            // it (a body-part collider).
            for (Transform current = collider.transform; current != null; current = current.parent)
            {
                IDamageable damageable = current.GetComponent<IDamageable>();
                if (damageable != null)
                {
                    info.damageable = damageable;
                    CNpcBase npc = damageable as CNpcBase;
                    if (npc != null)
                    {
                        info.damageHandler = npc.damageHandler;
                    }
                    return info;
                }
            }

            if (pWorld == null)
            {
                return info;
            }

            Vector3 point = pHit.point;
            Vector3 normal = pHit.normal;
            CPosition3 cell = new CPosition3(Mathf.RoundToInt(point.x - normal.x / 20),
                Mathf.RoundToInt(point.y - normal.y / 20),
                Mathf.RoundToInt(point.z - normal.z / 20));
            CBlock block = pWorld.GetBlock(cell, true);
            if (block != null && block.parentBlock != null)
            {
                block = block.parentBlock;
            }

            if (block != null && block.type != EBlockType.None && block.blockData != null)
            {
                info.damageable = block;
                info.damageHandler = block.DamageHandler;
            }
            return info;
        }

        /// <summary>
        /// As the ref form; a missing hit gives none.
        /// </summary>
        public static DamagedObjectInfo GetDamagedObjectInfo(RaycastHit? pHit, CWorld pWorld)
        {
            if (!pHit.HasValue)
            {
                return DamagedObjectInfo.none;
            }

            RaycastHit hit = pHit.Value;
            return GetDamagedObjectInfo(ref hit, pWorld);
        }
        #endregion

        #region Streams and bytes
        /// <summary>
        /// A stream that compresses what is written to it into pStream. None writes straight
        /// through; closing the returned stream closes pStream.
        /// </summary>
        public static Stream GetCompressionStream(CompressionMethod pCompressionMethod, Stream pStream)
        {
            switch (pCompressionMethod)
            {
                case CompressionMethod.None:
                    return pStream;
                case CompressionMethod.Gzip:
                    return new GZipStream(pStream, CompressionMode.Compress);
                default:
                    throw new NotSupportedException("Compression method " + pCompressionMethod + " is not supported");
            }
        }

        /// <summary>
        /// A stream that reads pStream decompressed. None reads straight through; closing the
        /// returned stream closes pStream.
        /// </summary>
        public static Stream GetDecompressionStream(CompressionMethod pCompressionMethod, Stream pStream)
        {
            switch (pCompressionMethod)
            {
                case CompressionMethod.None:
                    return pStream;
                case CompressionMethod.Gzip:
                    return new GZipStream(pStream, CompressionMode.Decompress);
                default:
                    throw new NotSupportedException("Compression method " + pCompressionMethod + " is not supported");
            }
        }

        /// <summary>
        /// The 4 bytes of pValue, lowest first (little-endian).
        /// </summary>
        public static IEnumerable<byte> IntToByte(int pValue)
        {
            return new[] { (byte)pValue, (byte)(pValue >> 8), (byte)(pValue >> 16), (byte)(pValue >> 24) };
        }

        /// <summary>
        /// The 2 bytes of pValue, lowest first (little-endian).
        /// </summary>
        public static IEnumerable<byte> ShortToByte(short pValue)
        {
            return new[] { (byte)pValue, (byte)(pValue >> 8) };
        }
        #endregion
    }
}
