/*
 * Base for the per-biome chunk generators. From a column position it works out the vertical stack
 * of chunks to build. For each chunk it then decides whether to load it from disk, generate it
 * through the subclass's GenerateRandomChunk, or leave an empty placeholder. Init must run before
 * any other member: it fetches the world, storage and NPC manager, creates a terrain height
 * generator with a random seed, and sums the rare block chances. GenerateVerticalChunks drives the
 * work, either calling CreateChunkContentNow directly or queuing each chunk with the world
 * together with this generator. Subclasses share the POI ground and rare block helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using SolvoTix;

//--------------------------------------------------------------------------------------------------
namespace CraftingDead
{
	public abstract class CChunkGenerator
	{
		/// <summary>
		/// Zero-size rectangle whose Contains is false for every point; subclasses use it to mean
		/// "no POI footprint".
		/// </summary>
		protected readonly Rect emptyRect = new Rect(0, 0, 0, 0);

		protected CWorld world;
		protected CStorage storage;
		protected CNpcManager npcManager;
		protected CDynamicTerrainGenerator terrainGenerator;
		/// <summary>
		/// Sum of all rare block chances; a roll below it is turned into a rare block by
		/// GetRareBlock.
		/// </summary>
		protected float totalRareBlocksProbability;
		/// <summary>
		/// Highest terrain height per chunk column, filled by GetMaxGeneratorHeight and kept for
		/// the generator's lifetime.
		/// </summary>
		protected Dictionary<CPosition2, int> generatorCache;

		/// <summary>
		/// Column offsets within range 1, used to borrow a stack height from neighbouring columns.
		/// </summary>
		private readonly CPosition2[] nearPositionsOneUnit = CUtility.GetNearPositionsToRange(CPosition2.zero, 1);
		public readonly EBiomeType generatorType;

		protected CChunkGenerator(EBiomeType pBiomeType)
		{
			generatorType = pBiomeType;
		}
		public CTreeGenerator treeGenerator { get { return world.treeGenerator; } }
		public CPoiGenerator poiGenerator { get { return world.poiGenerator; } }

		public int Seed
		{
			get { return terrainGenerator.Seed; }
			set { terrainGenerator.Seed = value; }
		}
		public void Init()
		{
			storage = CSingleton<CCraftingDead>.Instance.storage;
			world = CSingleton<CGameController>.Instance.world;
			npcManager = CSingleton<CGameController>.Instance.npcManager;

			// Each generator gets its own seed from 1 to 1023 (int Random.Range excludes the upper
			// bound), so each biome has its own height field.
			terrainGenerator = new CDynamicTerrainGenerator(world.generatorLimits.min,
															world.generatorLimits.max,
															Random.Range(1, 1024));

			generatorCache = new Dictionary<CPosition2, int>(new CPosition2Comparer());
			totalRareBlocksProbability = 0f;
			for (int itBlockRare = 0; itBlockRare < CConfigTerrain.blocksRareGeneratorData.Count; itBlockRare++)
			{
				totalRareBlocksProbability += CConfigTerrain.blocksRareGeneratorData[itBlockRare].Item2;
			}
		}

		/// <summary>
		/// x and z are block coordinates of the column; they are divided down to the 2D chunk key
		/// used by world.allChunks2D.
		/// </summary>
		public void GenerateVerticalChunks(int x, int z, ESource pSource)
		{
			CPosition2 pos2 = new CPosition2()
			{
				x = x / CChunk.blockAxisSize,
				y = z / CChunk.blockAxisSize
			};

			List<GeneratorStatus> list;
			int maxY;
			// A known column that has statuses starts from its top index, Count - 1.
			if (world.allChunks2D.TryGetValue(pos2, out list) && list.Count > 0)
			{
				maxY = list.Count - 1;
			}
			else
			{
				// For a new column, the longest neighbouring status list is used. Since this is a
				// count, the loop below starts one layer above that neighbour's top index.
				int maxHeight = 0;
				foreach (CPosition2 pos in nearPositionsOneUnit)
				{
					CPosition2 nearPos = new CPosition2()
					{
						x = pos.x + pos2.x,
						y = pos.y + pos2.y
					};

					List<GeneratorStatus> statuses;
					if (world.allChunks2D.TryGetValue(nearPos, out statuses))
					{
						maxHeight = System.Math.Max(maxHeight, statuses.Count);
					}
				}

				if (maxHeight == 0)
				{
					// With no neighbours, the height comes from the terrain: the column's highest
					// surface, snapped by CWorld.GetClosestChunkCoord, divided by chunkSize and
					// capped at the world's chunk height.
					int generatorMaxHeight = GetMaxGeneratorHeight(x, z, pos2);
					maxHeight = CWorld.GetClosestChunkCoord(generatorMaxHeight) / world.chunkSize;
					maxHeight = System.Math.Min(world.MaxWorldSizeChunks.y, maxHeight);
				}

				list = new List<GeneratorStatus>();
				// The list is registered before any chunk is built, so later calls for this column
				// take the first branch.
				world.allChunks2D[pos2] = list;
				maxY = maxHeight;
			}

			bool isProcessNow = CConfigTerrain.ShouldProcessChunksNow(pSource);
			CPosition3 pos3 = pos2.ToPosition3();
			CPosition3 p = new CPosition3()
			{
				x = x,
				y = 0,
				z = z
			};
			// Works top-down; chunks that are already present and processed are skipped.
			for (int y = maxY; y >= 0; --y)
			{
				pos3.y = y;

				//volany z entity - nepotrebuju znovu zjistovat statusy
				CChunk existing;
				if (world.currentChunks.TryGetValue(pos3, out existing) && existing.processed)
				{
					continue;
				}

				// Turns the chunk index into a block coordinate.
				p.y = y * CChunk.blockAxisSize;

				if (isProcessNow)
				{
					// CUtility.SafeGet fetches the status for index y from the list, which is
					// still empty for a new column.
					CreateChunkContentNow(p, pSource, CUtility.SafeGet(list, y));
				}
				else
				{
					world.AddPositionToGenerateQueue(p, ESource.WorldGenerator, CUtility.SafeGet(list, y), this, true);
				}
			}
		}

		/// <summary>
		/// Far chunks whose neighbour above is full or not created are checked with a raycast
		/// toward the player. If the ray's first hit is also a full or not-created chunk, only an
		/// empty chunk is made and generation is skipped.
		/// </summary>
		private void CreateChunkContentNow(CPosition3 pChunkPos, ESource pSource, GeneratorStatus pGeneratorStatus)
		{
			CChunk chunk;
			RaycastHit hit;
			Vector3 chunkCenter = new Vector3()
			{
				x = pChunkPos.x + 5,
				y = pChunkPos.y + 5,
				z = pChunkPos.z + 5
			};

			Vector3 center = CSingleton<CGameController>.Instance.playerTransform.position;
			// The height difference is weighted by 1.5. A chunk centre 4 below a player standing
			// straight above gives 0 + 1.5 * 4 = 6, inside the 10 limit, so that chunk is built in
			// full; chunks above the player get smaller, possibly negative, values.
			float distance = CVector3.Distance2D(center, chunkCenter) + 1.5f * (center.y - chunkCenter.y);
			//pokud je mimo hrace, nastaven status
			if (distance > 10f && world.GetChunkByChunkPosition(pChunkPos, CPosition3.up, out chunk)
				&& (chunk.full || chunk.notCreated))
			{
				//kontrola pres raycast zda si muzeme dovolit nepouzit generovat statusy - napriklad jestli nejsou kolem entity ktere vidime (muzou casem vzniknout bloky - vidim to pres raycast)
				if (Physics.Raycast(chunkCenter, center - chunkCenter, out hit, distance * 2f, LayerMasks.Chunk, QueryTriggerInteraction.Collide))
				{
					// The ray goes from the chunk toward the player for twice the distance and
					// tests only the Chunk layer, triggers included.
					chunk = hit.transform.gameObject.GetComponent<CChunk>();
					if (chunk.full || chunk.notCreated)
					{
						// The placeholder is created only if no chunk exists at this position.
						if (!world.ExistsChunkByChunkPosition(pChunkPos))
						{
							world.CreateEmptyChunk(pChunkPos);
						}
						return;
					}
				}
			}
			CreateChunkContent(pChunkPos, pSource, pGeneratorStatus);
		}

		/// <summary>
		/// The status decides the work: NotGenerated only generates, Generated only loads, and any
		/// other status loads and then generates. Returns true when a chunk was loaded, created or
		/// removed, and also after a failed load.
		/// </summary>
		public bool CreateChunkContent(CPosition3 pChunkPos, ESource pSource, GeneratorStatus pGeneratorStatus)
		{
			bool mayHaveSave = pGeneratorStatus != GeneratorStatus.NotGenerated;
			bool needsGenerating = pGeneratorStatus != GeneratorStatus.Generated;
			bool createdNewChunk = false;
			CChunk loaded;

			// A loaded chunk whose save has not ended holds what its file is to get: that file is not read
			// while it is written.
			if (mayHaveSave && !(world.GetChunkByChunkPosition(pChunkPos, out loaded) && !loaded.needsToLoad && loaded.saveState != CChunk.SaveState.Saved))
			{
				try
				{
					if (world.EditorLoadMap)
					{
						// The |= keeps a true result from either loader; EditorLoadMap chooses map
						// data over the save.
						createdNewChunk |= storage.LoadChunkFromMap(world, pChunkPos, pSource, world.SupportBinnarySave, world.CompressionMethod);
					}
					else
					{
						createdNewChunk |= storage.LoadChunkFromSave(world, pChunkPos, pSource, world.SupportBinnarySave, world.CompressionMethod);
					}
				}
				catch (System.Exception e)
				{
					// Not queued again: a file that cannot be read would be tried every frame before
					// any other chunk. True ends this frame's generation.
					Debug.LogWarning(e);
					return true;
				}
			}

			if (needsGenerating)
			{
				// Null means the subclass could not get a chunk, so only the load result is
				// returned.
				CChunk chunk = GenerateRandomChunk(pChunkPos, pSource);
				if (chunk == null)
				{
					return createdNewChunk;
				}

				// An empty result is dropped together with its status entry, and still counts as
				// work done.
				if (chunk.empty)
				{
					bool isRemoved = world.TryRemoveChunkGeneratorStatus(chunk.position);
					if (!isRemoved)
					{
						Debug.LogWarning("Cannot remove " + chunk + " from list");
					}
					world.RemoveChunk(chunk);
					createdNewChunk = true;
				}
				else
				{
					chunk.SetStatus(GeneratorStatus.Generated);
					// Chunks generated during the initial disk load are queued for saving right
					// away.
					if (pSource == ESource.InitDiskLoader) chunk.SaveNext();
					createdNewChunk = true;
				}
			}
			return createdNewChunk;
		}
		/// <summary>
		/// Scans every block column under the chunk once, takes the highest terrain height, and
		/// caches it under the normalized key; later calls for that column return the cached value.
		/// </summary>
		private int GetMaxGeneratorHeight(int pChunkPosX, int pChunkPosZ, CPosition2 pNormalizedPos2)
		{
			int heightMax;
			if (!generatorCache.TryGetValue(pNormalizedPos2, out heightMax))
			{
				//maximalni vyska vsech bodu v chunku
				int xMax = pChunkPosX + CChunk.blockAxisSize;
				int zMax = pChunkPosZ + CChunk.blockAxisSize;
				int h;

				for (int x = pChunkPosX; x < xMax; x++)
				{
					for (int z = pChunkPosZ; z < zMax; z++)
					{
						h = terrainGenerator.GetRandomHeight(x, z);
						// heightMax starts at 0 from the failed TryGetValue, so a column of only
						// negative heights yields 0.
						if (h > heightMax)
						{
							heightMax = h;
						}
					}
				}

				generatorCache.Add(pNormalizedPos2, heightMax);
			}
			return heightMax;
		}

		/// <summary>
		/// Raises ground around a placed POI outside the current chunk. It scans the footprint from
		/// limitMin to limitMax, widened by plusRadius, and skips columns inside pChunkRect because
		/// the chunk's own loop covers those.
		/// </summary>
		protected void SetTerrainUnderPoi(EBlockType pTopBlock, CPosition3 pPoiPosition, Rect pChunkRect, SPoiPosInfo limits, int plusRadius)
		{
			int minX = pPoiPosition.x + limits.limitMin.x - plusRadius;
			int minZ = pPoiPosition.z + limits.limitMin.y - plusRadius;
			int maxX = pPoiPosition.x + limits.limitMax.x + plusRadius;
			int maxZ = pPoiPosition.z + limits.limitMax.y + plusRadius;
			Vector2 p = new Vector2();

			for (int x = minX; x <= maxX; x++)
			{
				p.x = x;
				for (int z = minZ; z <= maxZ; z++)
				{
					p.y = z;
					if (pChunkRect.Contains(p))
					{
						continue;
					}

					int randomHeight = terrainGenerator.GetRandomHeight(x, z);
					// Only columns at or below the POI base are raised: Geoil fills from the
					// terrain height up to one below the base, and pTopBlock goes at the base.
					// Higher columns are left alone.
					if (randomHeight <= pPoiPosition.y)
					{
						for (int h = randomHeight; h < pPoiPosition.y; h++)
						{
							world.CreateBlock(EBlockType.Geoil, x, h, z, SDirectionInfo.defaultDirection, ESource.PoiTerrainGenerator);
						}
						world.CreateBlock(pTopBlock, x, pPoiPosition.y, z, SDirectionInfo.defaultDirection, ESource.PoiTerrainGenerator);
					}
				}
			}
		}

		/// <summary>
		/// Walks the cumulative chances in list order. With chances 0.02 and 0.03, a roll of 0.04
		/// passes the first total of 0.02, stops at 0.05 and returns the second block. A roll above
		/// the total returns Stones.
		/// </summary>
		protected EBlockType GetRareBlock(float pRandomValue)
		{
			float probabilityToShow = 0f;
			for (int i = 0, c = CConfigTerrain.blocksRareGeneratorData.Count; i < c; i++)
			{
				Tuple<EBlockType, float> tuple = CConfigTerrain.blocksRareGeneratorData[i];
				probabilityToShow += tuple.Item2;
				if (pRandomValue <= probabilityToShow)
				{
					return tuple.Item1;
				}
			}
			return EBlockType.Stones;
		}
		protected abstract CChunk GenerateRandomChunk(CPosition3 pChunkPos, ESource pSource);
	}
}
