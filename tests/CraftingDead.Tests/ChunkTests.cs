/*
 * Builds a scene holding one chunk and checks the chunk's mesh and its save format. LoadChunk
 * registers the scene with a game controller whose sprite cache gets its four materials set by
 * reflection. It then loads the scene, sets the texture pack and initialises the chunk at the
 * origin. Tests place blocks through SetBlock and then either rebuild the mesh and count its
 * vertices, or snapshot the chunk into a CSerializedChunk, save it to the data directory and load
 * it back.
 */
using System.IO;
using System.Reflection;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class ChunkTests : EngineTest
    {
        /// <summary>
        /// Sets a field by name, public or not; GetField returns null for a name the type lacks, so
        /// a renamed field fails here with a NullReferenceException.
        /// </summary>
        private static void Wire(object pTarget, string pField, object pValue)
        {
            pTarget.GetType().GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .SetValue(pTarget, pValue);
        }

        /// <summary>
        /// A game controller with the sprite cache that block data reads, and one chunk at the origin.
        /// </summary>
        private static CChunk LoadChunk()
        {
            EngineHost.RegisterScene("Chunk", () =>
            {
                var controller = new GameObject("GameController");
                var cache = controller.AddComponent<CSpriteCache>();
                foreach (var material in new[] { "chunkMaterialNonTransparent", "chunkMaterialTransparent", "inHandMaterialNonTransparent", "inHandMaterialTransparent" })
                {
                    Wire(cache, material, Resources.Load<Material>("Materials/" + material));
                }
                controller.AddComponent<CGameController>().spriteCache = cache;
                var chunk = new GameObject("Chunk");
                chunk.AddComponent<MeshFilter>();
                chunk.AddComponent<MeshRenderer>();
                chunk.AddComponent<MeshCollider>();
                chunk.AddComponent<CChunk>();
            });
            EngineHost.LoadScene("Chunk");
            CGameController.Instance.spriteCache.SetTexturePack();
            var placed = Object.FindObjectOfType<CChunk>();
            placed.Init(CPosition3.zero);
            return placed;
        }

        private static void Place(CChunk pChunk, EBlockType pType, int x, int y, int z, short pHealth = 0)
        {
            pChunk.SetBlock(CConfigBlocks.GetBlockData(pType), new CPosition3(x, y, z), SDirectionInfo.defaultDirection, ESource.PlayerOrNPC, pHealth);
        }

        [Fact]
        public void AdjacentBlocksShareNoFace()
        {
            var chunk = LoadChunk();
            Place(chunk, EBlockType.Stone, 4, 4, 4);
            chunk.UpdateMesh();
            var single = chunk.GetComponent<MeshFilter>().sharedMesh.vertexCount;

            Place(chunk, EBlockType.Stone, 5, 4, 4);
            chunk.UpdateMesh();
            var pair = chunk.GetComponent<MeshFilter>().sharedMesh.vertexCount;

            // One cube has 6 faces of 4 vertices, 24 in all; two touching cubes each drop the face
            // toward the other, so 48 - 2 × 4 = 40.
            Assert.Equal(24, single);
            Assert.Equal(2 * single - 8, pair);
        }

        /// <summary>
        /// Runs the round trip for chunk versions 1 and 3, each choosing its own binary flag and
        /// compression method for both Save and Load.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void BlockSurvivesSaveAndLoad(int pChunkVersion)
        {
            var chunk = LoadChunk();
            // Distinct directions, rotations and a health of 7 give each saved field its own value
            // to check after loading.
            var directions = new SDirectionInfo(EDirection.Left, EDirection.Up, ERotation.R45, ERotation.R315);
            chunk.SetBlock(CConfigBlocks.GetBlockData(EBlockType.Stone), new CPosition3(1, 2, 3), directions, ESource.PlayerOrNPC, 7);

            var file = Path.Combine(dataDir, chunk.saveFileName);
            var data = new CSerializedChunk(chunk, chunk.blocks, pChunkVersion);
            // The worker writes the chunk as it was when its save was asked for, while the game changes it.
            chunk.RemoveBlock(new CPosition3(1, 2, 3), ESource.PlayerOrNPC);
            data.Save(file);
            var loaded = CSerializedChunk.Load(file, CConfigGame.SupportBinnarySave(pChunkVersion), CConfigGame.GetCompressionMethod(pChunkVersion));

            Assert.Equal(new CPosition3(1, 2, 3), Assert.Single(loaded.k));
            var block = loaded.v[0];
            Assert.Equal(EBlockType.Stone, block.t);
            Assert.Equal(EDirection.Left, block.f);
            Assert.Equal(EDirection.Up, block.y);
            Assert.Equal(ERotation.R45, block.x);
            Assert.Equal(ERotation.R315, block.z);
            Assert.Equal(7, block.h);
        }
    }
}
