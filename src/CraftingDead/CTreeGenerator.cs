/*
 * Places procedurally generated trees in a CWorld: a vertical trunk of log blocks topped by a
 * tapering, diamond-shaped canopy of leaf blocks. GenerateRandomTree draws a size pair from
 * treeTypes by weighted chance and picks log and leaf types for the biome, then hands them to
 * GenerateTree. GenerateTree first queues every target position into woods or leafs, checking each
 * against the world, and creates blocks only if all queued positions were empty, so a tree is
 * placed whole or not at all. The three collections are per-instance and cleared on each call, so
 * calls on one instance must not overlap.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using Object = System.Object;

namespace CraftingDead
{

	public class CTreeGenerator
	{
		
		/// <summary>
		/// A biome missing from either this table or logBlocks gets no tree.
		/// </summary>
		public static readonly Dictionary<EBiomeType, EBlockType[]> leafBlocks = new Dictionary<EBiomeType, EBlockType[]>(default(EBiomeTypeComparer))
			                                                                         {
				                                                                         { EBiomeType.Field,new[]{EBlockType.Leafs1, EBlockType.Leafs2, EBlockType.Leafs3}},

				                                                                         { EBiomeType.Tundra, new[]{EBlockType.SnowLeaf, EBlockType.SnowLeaf2}},
			                                                                         };
		public static readonly Dictionary<EBiomeType, EBlockType[]> logBlocks = new Dictionary<EBiomeType, EBlockType[]>(default(EBiomeTypeComparer))
			                                                                        {
				                                                                        { EBiomeType.Field,new[]{EBlockType.Oak, EBlockType.BigOak,EBlockType.Birch, EBlockType.TreeJungle, EBlockType.Spruce} },

				                                                                        { EBiomeType.Tundra, new[]{EBlockType.Birch, EBlockType.Spruce}},
			                                                                        };



		/// <summary>
		/// Each pair is (trunk height, how much the canopy half-width shrinks per leaf layer);
		/// indices 0-4 are small, 5-7 medium and 8 onward large, as GetTreeType selects them.
		/// </summary>
		public static readonly Tuple<int, int>[] treeTypes = { new Tuple<int, int>(1, 1), new Tuple<int, int>(2, 1), new Tuple<int, int>(3, 1), new Tuple<int, int>(4, 1), new Tuple<int, int>(4, 2), new Tuple<int, int>(5, 1), new Tuple<int, int>(5, 2), new Tuple<int, int>(6, 1), new Tuple<int, int>(6, 2), new Tuple<int, int>(7, 1), new Tuple<int, int>(7, 2), new Tuple<int, int>(8, 1), new Tuple<int, int>(8, 2), new Tuple<int, int>(9, 1), new Tuple<int, int>(9, 2), new Tuple<int, int>(10, 1), new Tuple<int, int>(10, 2), new Tuple<int, int>(11, 1), new Tuple<int, int>(11, 2), new Tuple<int, int>(12, 1), new Tuple<int, int>(12, 2) };

		private CWorld world;

		private const float smallTreeProbability = 0.6f;
		private const float mediumTreeProbability = 0.25f;

		private readonly List<CPosition3> leafs;

		private readonly List<CPosition3> woods;

		/// <summary>
		/// Positions already queued in the current call, so overlapping canopy loops queue each
		/// position once.
		/// </summary>
		private readonly HashSet<CPosition3> blocks;

		public CTreeGenerator(CWorld pWorld) {
			world = pWorld;
			leafs = new List<CPosition3>(32);
			woods = new List<CPosition3>(32);
			blocks = new HashSet<CPosition3>(default(CPosition3Comparer));
		}
		/// <summary>
		/// Uses two independent draws: the first (≤0.6) picks a small tree from indices 0..4, since
		/// the int Range upper bound is exclusive; otherwise a fresh draw ≤0.85 picks medium 5..7.
		/// Overall chances are therefore 0.6 small, 0.4×0.85=0.34 medium and 0.06 large.
		/// </summary>
		private Tuple<int, int> GetTreeType() {


			if (UnityEngine.Random.value <= smallTreeProbability) {

				return treeTypes[UnityEngine.Random.Range(0, 5)];
			}

			if (UnityEngine.Random.value <= smallTreeProbability + mediumTreeProbability){
				return treeTypes[UnityEngine.Random.Range(5, 8)];
			}
			
			// Large trees are the rest of the table, indices 8 to the last.
			int lastIndex = treeTypes.Length - 1;

			// Adding one makes the exclusive upper bound include the last entry, index 20.
			return treeTypes[UnityEngine.Random.Range(8, lastIndex+1)];

		}

		
		public void GenerateRandomTree(int x, int y, int z,EBiomeType pBiome) {

			if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateTrees) {
				return;
			}
			
			Tuple<int, int> data = GetTreeType();
			EBlockType[] leafsType;

			bool hasLeafsType = leafBlocks.TryGetValue(pBiome, out leafsType);

			EBlockType[] logType;

			// Both lookups must succeed before a tree is built.
			if (logBlocks.TryGetValue(pBiome, out logType) == false || hasLeafsType == false)
			{
				CDebug.LogWarning("Neni zadefinovany typ listi pro generovany biom");
				return;
			}


			GenerateTree(x, y, z, data.Item1, data.Item2, logType.RandomValue(),leafsType.RandomValue());

		}

		public void GenerateTree(int x, int y, int z, int pTrunkHeight, int pLeafsDifHeight, EBlockType pTrunkType, EBlockType pLeafsType) {

			
			woods.Clear();
			leafs.Clear();
			blocks.Clear();

			// The trunk fills y to y+height-1; afterwards y sits one above the top log.
			int end = y + pTrunkHeight;
			bool success = true;
			while (y < end) {
				success &= AddToListIfBlockNotExist(x, y++, z, woods);
			}
			// Initial canopy half-width is the trunk height minus 0..3, at least 1; e.g. height 5
			// and roll 2 give i=3.
			int i = (pTrunkHeight - UnityEngine.Random.Range(0, 4));
			if (i < 1) {
				i = 1;
			}
			// Taller trunks get a sparse layer level with the top log, each spot kept with a
			// 1-in-4 chance; y is stepped back down and then restored.
			if (pTrunkHeight > 2) {
				y--;
				for (int d = -i; d <= i; d++) {
					if (UnityEngine.Random.Range(0, 4) == 0) {
						success &= AddToListIfBlockNotExist(x, y, z+d, leafs);
					}
				}
				int j = i - 1;
				for (int e = 1; e <= i; e++) {
					for (int f = -j; f <= j; f++) {
						if (UnityEngine.Random.Range(0, 4) == 0) {
							success &= AddToListIfBlockNotExist(x+e, y, z+f, leafs);
						}
						if (UnityEngine.Random.Range(0, 4) == 0) {
							success &= AddToListIfBlockNotExist(x+e, y, z-f, leafs);
						}
						if (UnityEngine.Random.Range(0, 4) == 0) {
							success &= AddToListIfBlockNotExist(x-e, y, z+f, leafs);
						}
						if (UnityEngine.Random.Range(0, 4) == 0) {
							success &= AddToListIfBlockNotExist(x-e, y, z-f, leafs);
						}
					}
					j--;
				}
				y++;
			}
			// Each layer fills a diamond of Manhattan radius i around the trunk axis, then i
			// shrinks by pLeafsDifHeight; e.g. i=3 and a shrink of 2 give layers of radius 3 and
			// 1, then stop at -1.
			while (i > 0) {
				for (int g = -i; g <= i; g++) {
					success &= AddToListIfBlockNotExist(x, y, z+g, leafs);
				}
				int k = i-1; 
				for (int h = 1; h <= i; h++) {
					for (int l = -k; l <= k; l++) {
						success &= AddToListIfBlockNotExist(x+h, y, z+l, leafs);
						success &= AddToListIfBlockNotExist(x+h, y, z-l, leafs);
						success &= AddToListIfBlockNotExist(x-h, y, z+l, leafs);
						success &= AddToListIfBlockNotExist(x-h, y, z-l, leafs);
					}
					// Adds one random extra leaf per ring just outside the diamond edge, at
					// Manhattan distance i+1.
					switch (UnityEngine.Random.Range(0, 4)) {
						case 0:
							success &= AddToListIfBlockNotExist(x+h, y, z+i-h+1, leafs);
							break;
						case 1:
							success &= AddToListIfBlockNotExist(x-h, y, z+i-h+1, leafs);
							break;
						case 2:
							success &= AddToListIfBlockNotExist(x+h, y, z-i+h-1, leafs);
							break;
						case 3:
							success &= AddToListIfBlockNotExist(x-h, y, z-i+h-1, leafs);
							break;
					}
					k--;
				}
				y++;
				i -= pLeafsDifHeight;
			}
			// A single leaf caps the top, one above the last layer.
			success &= AddToListIfBlockNotExist(x, y, z, leafs);
		
			// If any position was occupied, nothing is created and the queued lists are simply
			// cleared on the next call.
			if (success) {
				int max = woods.Count;
				for (int a = 0; a < max; a++) {
					CPosition3 pos = woods[a];
					world.CreateBlock(pTrunkType, pos.x, pos.y, pos.z, SDirectionInfo.defaultDirection, ESource.TreeGenerator, null, 0);
				}
				max = leafs.Count;
				for (int a = 0; a < max; a++) {
					CPosition3 pos = leafs[a];
					world.CreateBlock(pLeafsType, pos.x, pos.y, pos.z, SDirectionInfo.defaultDirection, ESource.TreeGenerator, null, 0);
				}
			}

		}

		/// <summary>
		/// Returns false only when the world already holds a block there; a position queued earlier
		/// in this tree still counts as free but is not queued twice.
		/// </summary>
		private bool AddToListIfBlockNotExist(int pX, int pY, int pZ,List<CPosition3> pList) {
			var pos = new CPosition3 {
				x = pX,
				y = pY,
				z = pZ
			};
			if (world.GetBlock(pos, true) == null) {
				if (blocks.Add(pos)) {
					pList.Add(pos);
				}
				return true;
			}
			return false;
		}

	}
}
