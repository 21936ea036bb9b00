/*
 * Stores a point-of-interest block set. The constructor collects the non-empty blocks from several
 * chunk dictionaries as offset positions, skipping blocks whose global y is 0, and places the
 * bounding box's min and max corners as the first two entries. Save writes every entry as a
 * 21-byte record. Load reads those records back from a Resources TextAsset into _k and _v.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CSerializedPoi : JsonSerializableBase
    {
        /// <summary>
        /// Three 4-byte coordinates (12 bytes), three single-byte fields, and three 2-byte values.
        /// </summary>
        private const int BLOCK_SIZE = 21;

        /// <summary>
        /// _k[0] is the min corner, _k[1] is the max corner, and the rest are block positions. _v
        /// runs in parallel, with default entries at 0 and 1.
        /// </summary>
        public CPosition3[] _k;
        public SBlockInfo[] _v;

        private CSerializedPoi()
        {
            binnary = true;
        }

        /// <summary>
        /// pBlocks[i] is paired with the offset pChunkPos[i], so both lists must have the same
        /// length.
        /// </summary>
        public CSerializedPoi(List<Dictionary<CPosition3, CBlock>> pBlocks, List<CPosition3> pChunkPos) : this()
        {
            List<CPosition3> k = new List<CPosition3>();
            List<SBlockInfo> v = new List<SBlockInfo>();

            // Starting at the opposite extremes lets the first block set both min and max. If no
            // block qualifies, the corners keep these extreme values.
            int maxX = int.MinValue;
            int maxY = int.MinValue;
            int maxZ = int.MinValue;

            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int minZ = int.MaxValue;

            for (int i = 0; i < pBlocks.Count; i++)
            {
                Dictionary<CPosition3, CBlock> blocks = pBlocks[i];
                CPosition3 chunkPos = pChunkPos[i];

                foreach (KeyValuePair<CPosition3, CBlock> pair in blocks)
                {
                    // Blocks whose global y is 0 and empty blocks are left out of both the list
                    // and the bounding box.
                    if (pair.Value.globalPosition.y == 0 || pair.Value.type == EBlockType.None)
                    {
                        continue;
                    }

                    CPosition3 pos = pair.Key + chunkPos;

                    if (maxX < pos.x)
                        maxX = pos.x;
                    if (maxY < pos.y)
                        maxY = pos.y;
                    if (maxZ < pos.z)
                        maxZ = pos.z;

                    if (minX > pos.x)
                        minX = pos.x;
                    if (minY > pos.y)
                        minY = pos.y;
                    if (minZ > pos.z)
                        minZ = pos.z;

                    k.Add(pos);
                    v.Add(pair.Value.blockInfo);
                }
            }

            // The corners go in front so they are always the first two records. Default block
            // infos fill their value slots to keep the lists parallel.
            k.Insert(0, new CPosition3(minX, minY, minZ));
            v.Insert(0, new SBlockInfo());

            k.Insert(1, new CPosition3(maxX, maxY, maxZ));
            v.Insert(1, new SBlockInfo());

            _k = k.ToArray();
            _v = v.ToArray();
        }

        public static CSerializedPoi Load(string pFilePath)
        {
            // The path is a Resources path with no file extension. A missing asset gives null.
            TextAsset asset = Resources.Load<TextAsset>(pFilePath);
            if (asset == null)
                return null;
            byte[] bytes = asset.bytes;

            // Bytes past the last whole record are ignored. The two corner entries come back as
            // ordinary records at indices 0 and 1.
            int count = bytes.Length / CSerializedPoi.BLOCK_SIZE;
            CSerializedPoi poi = new CSerializedPoi
            {
                _k = new CPosition3[count],
                _v = new SBlockInfo[count]
            };

            int index = 0;
            for (int i = 0; i < count; i++)
            {
                poi._k[i] = new CPosition3
                {
                    x = bytes[index] | bytes[index + 1] << 8 | bytes[index + 2] << 16 | bytes[index + 3] << 24,
                    y = bytes[index + 4] | bytes[index + 5] << 8 | bytes[index + 6] << 16 | bytes[index + 7] << 24,
                    z = bytes[index + 8] | bytes[index + 9] << 8 | bytes[index + 10] << 16 | bytes[index + 11] << 24
                };

                poi._v[i] = new SBlockInfo
                {
                    t = (EBlockType) bytes[index + 12],
                    f = (EDirection) bytes[index + 13],
                    y = (EDirection) bytes[index + 14],
                    x = (ERotation) (bytes[index + 15] | bytes[index + 16] << 8),
                    z = (ERotation) (bytes[index + 17] | bytes[index + 18] << 8),
                    h = (short) (bytes[index + 19] | bytes[index + 20] << 8)
                };

                index += CSerializedPoi.BLOCK_SIZE;
            }

            return poi;
        }

        /// <summary>
        /// pFilePath is a file system path here, while Load takes a Resources path. Every entry is
        /// written, including the two corners.
        /// </summary>
        public override void Save(string pFilePath)
        {
            int length = _k.Length;
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < length; i++)
            {
                CPosition3 pos = _k[i];
                bytes.AddRange(CUtility.IntToByte(pos.x));
                bytes.AddRange(CUtility.IntToByte(pos.y));
                bytes.AddRange(CUtility.IntToByte(pos.z));

                SBlockInfo info = _v[i];
                bytes.Add((byte) info.t);
                bytes.Add((byte) info.f);
                bytes.Add((byte) info.y);
                bytes.AddRange(CUtility.ShortToByte((short) info.x));
                bytes.AddRange(CUtility.ShortToByte((short) info.z));
                bytes.AddRange(CUtility.ShortToByte(info.h));
            }

            // Writes the whole file in one call and replaces any existing file.
            System.IO.File.WriteAllBytes(pFilePath, bytes.ToArray());
        }
    }
}
