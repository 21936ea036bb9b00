/*
 * Converts one chunk's block grid into a save record and back, in one of two forms: packed 15-byte
 * binary records, or JSON lists of positions (k) and block infos (v). The constructor picks the
 * form and the compression from the chunk version, then copies the non-empty blocks into data or
 * into the lists. Save later writes that snapshot and sets the chunk's save state to Saved. Load
 * reads either form back, and binary files always come back as the k and v lists, with an optional
 * trailing byte restoring p.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CSerializedChunk : JsonSerializableBase
    {
        /// <summary>
        /// Bytes in one binary block record: six for the position, three single-byte fields, then
        /// six for the two rotations and health. Every two-byte value is stored low byte first.
        /// </summary>
        private const int BLOCK_SIZE = 15;

        /// <summary>
        /// Must be a class。 because if it's a serializable struct。 unity's JsonUtility will always say： Type 'CSerializedChunk' can only be deserialized to reference types
        /// </summary>
        public List<CPosition3> k;

        /// <summary>
        /// Parallel to k: v[i] is the block info for the position k[i].
        /// </summary>
        public List<SBlockInfo> v;

        /// <summary>
        /// Written as the last byte of a binary file (1 for true, 0 for false). It is read back
        /// only when the file size leaves exactly one byte over whole records.
        /// </summary>
        public bool p;


        private readonly CBlock[][][] blocks;

        private readonly CChunk chunk;

        /// <summary>
        /// Binary record buffer, filled by ReadBinnary. It is null in JSON mode and on loaded
        /// instances.
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        /// How many bytes of data the block records take.
        /// </summary>
        private readonly int length;

        /// <summary>
        /// Used by LoadFromBytes. Here chunk, blocks and data stay null and length stays 0.
        /// </summary>
        private CSerializedChunk()
        {
        }

        /// <summary>
        /// pBlocks is indexed [x][y][z], and each axis needs at least CChunk.blockAxisSize entries.
        /// </summary>
        public CSerializedChunk(CChunk pChunk, CBlock[][][] pBlocks, int pChunkVersion)
        {
            chunk = pChunk;
            blocks = pBlocks;

            binnary = CConfigGame.SupportBinnarySave(pChunkVersion);
            compressionMethod = CConfigGame.GetCompressionMethod(pChunkVersion);

            // Sized for a full 10x10x10 chunk: 1000 records of 15 bytes plus the flag byte, 15001
            // bytes in all. This must stay in step with the loops in ReadBinnary.
            if (binnary)
            {
                //Two bytes to store position X, two bytes to store position Y, and 2 byte to store position Z
                //Nine bytes to store block type, block directions, block rotations and health, plus one trailing byte for the flag.
                data = new byte[1000 * BLOCK_SIZE + 1];
            }
            else
            {
                // Presized for a full chunk so the lists never grow while they are filled.
                k = new List<CPosition3>(1000);
                v = new List<SBlockInfo>(1000);
            }

            // The blocks are read here, on the main thread that changes them: the worker that saves
            // only writes what was read.
            if (binnary)
            {
                // length is the end of the last record, and SaveBinnary puts the flag byte at
                // data[length].
                length = ReadBinnary();
            }
            else
            {
                ReadJson();
            }
        }

        public static CSerializedChunk Load(string pFilePath, bool pBinnary, CompressionMethod pCompressionMethod)
        {
            return pBinnary
                ? LoadBinnary(pFilePath, pCompressionMethod)
                : LoadFromJson<CSerializedChunk>(pFilePath);
        }

        /// <summary>
        /// Errors are logged and then rethrown, so callers still see the failure.
        /// </summary>
        private static CSerializedChunk LoadBinnary(string pFilePath, CompressionMethod pCompressionMethod)
        {
            try
            {
                byte[] data;
                int length;
                if (pCompressionMethod == CompressionMethod.None)
                {
                    data = File.ReadAllBytes(pFilePath);
                    length = data.Length;
                }
                else
                {
                    // The data returned here can be longer than the file's content, so only length
                    // counts as valid.
                    CSerializedChunk.Decompress(pFilePath, out data, out length, pCompressionMethod);
                }

                return LoadFromBytes(data, length);
            }
            catch (Exception e)
            {
                CDebug.LogError(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Shared by every call and created on first use, so each decompression reuses the same
        /// buffer and stream.
        /// </summary>
        private static readonly CLazy<byte[]> readBuffer = new CLazy<byte[]>(() => new byte[4096]);
        private static readonly CLazy<MemoryStream> memoryStream = new CLazy<MemoryStream>(() => new MemoryStream());

        private static void Decompress(string pFilePath, out byte[] data, out int length, CompressionMethod pCompressionMethod)
        {
            MemoryStream outStream = CSerializedChunk.memoryStream.Value;
            byte[] buffer = CSerializedChunk.readBuffer.Value;
            using (FileStream fileStream = new FileStream(pFilePath, FileMode.Open))
            using (Stream decompressionStream = CUtility.GetDecompressionStream(pCompressionMethod, fileStream))
            using (BinaryReader reader = new BinaryReader(decompressionStream))
            {
                // Rewinding keeps the stream's grown capacity. Bytes left over from a longer
                // earlier file stay in it, but they fall past length and are never read.
                outStream.Position = 0;
                length = 0;
                int len;
                while ((len = reader.Read(buffer, 0, buffer.Length)) != 0)
                {
                    outStream.Write(buffer, 0, len);
                    length += len;
                }

                // GetBuffer returns the stream's own backing array, not a trimmed copy, so data
                // stays valid only until the next Decompress call.
                data = outStream.GetBuffer();
            }
        }

        public static CSerializedChunk LoadFromBytes(byte[] bytes, int size)
        {
            // Example: a size of 46 gives 46 % 15 = 1, so count is 3 and the flag is read from
            // byte 45. A size of 45 gives 3 records and no flag, so p stays false. A size of 50
            // gives 3 records, and the other 5 bytes are ignored.
            var extra = size % CSerializedChunk.BLOCK_SIZE == 1;
            var count = extra
                ? (size - 1) / CSerializedChunk.BLOCK_SIZE
                : size / CSerializedChunk.BLOCK_SIZE;
            CSerializedChunk serializedChunk = new CSerializedChunk
            {
                k = new List<CPosition3>(count),
                v = new List<SBlockInfo>(count)
            };
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                serializedChunk.k.Add(new CPosition3
                {
                    x = bytes[index] | bytes[index + 1] << 8,
                    y = bytes[index + 2] | bytes[index + 3] << 8,
                    z = bytes[index + 4] | bytes[index + 5] << 8
                });

                serializedChunk.v.Add(new SBlockInfo
                {
                    t = (EBlockType) bytes[index + 6],
                    f = (EDirection) bytes[index + 7],
                    y = (EDirection) bytes[index + 8],
                    x = (ERotation) (bytes[index + 9] | bytes[index + 10] << 8),
                    z = (ERotation) (bytes[index + 11] | bytes[index + 12] << 8),
                    h = (short) (bytes[index + 13] | bytes[index + 14] << 8)
                });

                index += CSerializedChunk.BLOCK_SIZE;
            }

            // index now equals count * 15, which is the byte just after the last record.
            if (extra) serializedChunk.p = bytes[index] == 1;

            return serializedChunk;
        }

        public override void Save(string pFilePath)
        {
            if (binnary)
            {
                SaveBinnary(pFilePath);
            }
            else
            {
                SaveJson(pFilePath);
            }
        }

        /// <summary>
        /// Scans x, then y, then z and skips None blocks, so records come out in that order. The
        /// position stored is the block's own x, y, z cut to 16 bits, not the loop index p.
        /// </summary>
        private int ReadBinnary()
        {
            int index = 0;
            CPosition3 p = CPosition3.zero;

            for (p.x = 0; p.x < CChunk.blockAxisSize; ++p.x)
            {
                for (p.y = 0; p.y < CChunk.blockAxisSize; ++p.y)
                {
                    for (p.z = 0; p.z < CChunk.blockAxisSize; ++p.z)
                    {
                        CBlock block = blocks[p.x][p.y][p.z];
                        if (block.type == EBlockType.None)
                        {
                            continue;
                        }

                        data[index] = (byte) block.x;
                        data[index + 1] = (byte) (block.x >> 8);
                        data[index + 2] = (byte) block.y;
                        data[index + 3] = (byte) (block.y >> 8);
                        data[index + 4] = (byte) block.z;
                        data[index + 5] = (byte) (block.z >> 8);

                        data[index + 6] = (byte) block.type;
                        data[index + 7] = (byte) block.directions.blockDirection;
                        data[index + 8] = (byte) block.directions.textureDirection;

                        // Each rotation is cast to short and split into two bytes, matching the
                        // two-byte reads in LoadFromBytes.
                        short temp = (short) block.directions.blockRotationX;
                        data[index + 9] = (byte) temp;
                        data[index + 10] = (byte) (temp >> 8);

                        temp = (short) block.directions.blockRotationZ;
                        data[index + 11] = (byte) temp;
                        data[index + 12] = (byte) (temp >> 8);
                        temp = block.health;

                        data[index + 13] = (byte) temp;
                        data[index + 14] = (byte) (temp >> 8);

                        index += CSerializedChunk.BLOCK_SIZE;
                    }
                }
            }

            // Equals 15 times the number of non-empty blocks, or 0 for an empty chunk.
            return index;
        }

        private void SaveBinnary(string pFilePath)
        {
            // The flag goes right after the records, and index ends at length + 1, the byte count
            // that is written. The buffer's 15001 bytes leave room for it even with 1000 records.
            int index = length;
            data[index++] = this.p ? (byte) 1 : (byte) 0;
            using (FileStream fileStream = new FileStream(pFilePath, FileMode.Create))
            {
                if (compressionMethod == CompressionMethod.None)
                {
                    using (BinaryWriter writer = new BinaryWriter(fileStream))
                    {
                        writer.Write(data, 0, index);
                    }
                }
                else
                {
                    using (Stream compressionStream = CUtility.GetCompressionStream(compressionMethod, fileStream))
                    using (BinaryWriter compressionWriter = new BinaryWriter(compressionStream))
                    {
                        compressionWriter.Write(data, 0, index);
                    }
                }
            }

            // Reached only if writing finished without an exception; a failed write leaves the
            // save state unchanged.
            chunk.saveState = CChunk.SaveState.Saved;
        }

        /// <summary>
        /// Unlike ReadBinnary, this path stores the loop index p as the position, not the block's
        /// own coordinates.
        /// </summary>
        private void ReadJson()
        {
            k.Clear();
            v.Clear();

            // When blocksCount is 0 the lists stay empty, and the 1000-cell scan is skipped.
            if (chunk.blocksCount > 0)
            {
                CPosition3 p = CPosition3.zero;

                for (p.x = 0; p.x < CChunk.blockAxisSize; ++p.x)
                {
                    for (p.y = 0; p.y < CChunk.blockAxisSize; ++p.y)
                    {
                        for (p.z = 0; p.z < CChunk.blockAxisSize; ++p.z)
                        {
                            CBlock block = blocks[p.x][p.y][p.z];
                            if (block.type == EBlockType.None)
                            {
                                continue;
                            }

                            k.Add(p);
                            v.Add(block.blockInfo);
                        }
                    }
                }
            }
        }

        private void SaveJson(string pFilePath)
        {
            SaveToJson(pFilePath);
            chunk.saveState = CChunk.SaveState.Saved;
        }
    }
}
