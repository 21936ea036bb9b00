/*
 * Generates desert chunks. For one chunk position it reuses or obtains a chunk and may place a
 * POI. It then fills each block column with a floor, stone and sand up to the terrain height. On
 * surfaces that end inside the chunk it scatters at most one NPC, plus desert plants and cacti.
 * The chunk's poiY records a POI between calls, and SetTerrainUnderPoi finishes the ground around
 * a new POI outside the chunk. CChunkGenerator.CreateChunkContent calls it through
 * GenerateRandomChunk.
 */
using System;
using SolvoTix;
using UnityEngine;
using Random = UnityEngine.Random;

//--------------------------------------------------------------------------------------------------
namespace CraftingDead
{
	public sealed class CDesertChunkGenerator : CChunkGenerator
	{
		public CDesertChunkGenerator(EBiomeType pBiomeType)
			: base(pBiomeType)
		{
		}

		protected override CChunk GenerateRandomChunk(CPosition3 pChunkPos, ESource pSource)
		{
			int chunkPosY = pChunkPos.y;
			int chunkMaxPosY = chunkPosY + CChunk.blockAxisSize;
			// Highest layer a surface may take in this chunk; taller terrain is clamped here and
			// continues in the chunk above.
			int chunkMaxPosYExcluded = chunkMaxPosY - 1;
			bool isFirstChunk = pChunkPos.y == 0;
			int height = 0;
			bool createNpc = true;
			// The cactus chance is drawn once per chunk, between 0 and 0.016, so cactus density
			// varies from chunk to chunk.
			float probabilityForCactus = Random.Range(0f, 0.016f);

			var poiLimits = SPoiPosInfo.empty;
			int poiPosY = 0;
			UnityEngine.Rect poiRect = emptyRect;
			bool isPoiGenerated = false;
			CPosition3 poiPosition = CPosition3.zero;

			CChunk chunk;
			if (world.GetChunkByChunkPosition(pChunkPos, out chunk))
			{
				// poiY holds the POI height as an offset from the chunk's y, or -1 for none. Only
				// the height is restored; the flag blocks a second POI and all cacti.
				if (chunk.poiY > -1)
				{
					isPoiGenerated = true;
					poiPosition.y = pChunkPos.y + chunk.poiY;
				}
			}
			else
			{
				chunk = CSingleton<CGameController>.Instance.chunkRecycler.ReceiveNewChunk(pChunkPos);
				if (!chunk)
				{
					CDebug.LogError("Cannot generate chunk in " + pChunkPos + ", " + pSource);
					return null;
				}
			}

			chunk.biomeType = EBiomeType.Desert;
			CChunkHandle handle = new CChunkHandle(chunk);
			// A POI is tried with a 5% chance at a column 2 to 7 blocks into the chunk. It is kept
			// only if the surface there lies in this chunk below its top layer.
			if (!isPoiGenerated && 0.05f >= Random.value)
			{
				int x = pChunkPos.x + Random.Range(2, 8);
				int z = pChunkPos.z + Random.Range(2, 8);
				int randomHeight = terrainGenerator.GetRandomHeight(x, z);

				if (randomHeight >= chunkPosY && randomHeight < chunkMaxPosYExcluded && !CScriptableSingleton<CConfigDebug>.Instance.noGeneratePOI)
				{
					string randomPoi = CConfigTerrain.GetRandomPoi(EBiomeType.Desert);
					poiPosition.x = x;
					poiPosition.y = randomHeight;
					poiPosition.z = z;
					if (randomPoi != null && poiGenerator.SetPoi(poiPosition, randomPoi, out poiLimits, false))
					{
						poiPosY = randomHeight;
						isPoiGenerated = true;
						// Footprint in block coordinates. With limits from (-2,-1) to (2,1) and a
						// POI at x 5, z 5, it covers x 3 to 7 and z 4 to 6.
						poiRect = new UnityEngine.Rect(x + poiLimits.limitMin.x,
													   z + poiLimits.limitMin.y,
													   poiLimits.limitMax.x - poiLimits.limitMin.x + 1,
													   poiLimits.limitMax.y - poiLimits.limitMin.y + 1);
					}
				}
			}

			int chunkMaxX = pChunkPos.x + CChunk.blockAxisSize;
			int chunkMaxZ = pChunkPos.z + CChunk.blockAxisSize;
			for (int x = pChunkPos.x; x < chunkMaxX; x++)
			{
				for (int z = pChunkPos.z; z < chunkMaxZ; z++)
				{
					int randomHeight = terrainGenerator.GetRandomHeight(x, z);

					// Columns whose surface lies below this chunk have nothing in it.
					if (randomHeight < chunkPosY)
					{
						continue;
					}

					int minGroundHeightInChunk = chunkPosY;
					bool pointIsInPoi = isPoiGenerated && poiRect.Contains(new Vector2(x, z));
					if (pointIsInPoi)
					{
						// Inside the footprint the ground is flattened to the POI base.
						height = poiPosY;
					}
					else
					{
						height = Math.Min(randomHeight, chunkMaxPosYExcluded);
					}
					if (isFirstChunk)
					{
						// Only the bottom chunk gets the indestructible floor at y 0 and a stone
						// layer of 4 to 10 blocks from Perlin noise, capped at the column height.
						world.CreateBlock(EBlockType.Undestroyable1, x, 0, z, SDirectionInfo.defaultDirection, pSource, handle);
						int stonesHeight = (int)(Mathf.PerlinNoise(x * 0.1f, z * 0.1f) * 6f) + 4;
						stonesHeight = Mathf.Min(stonesHeight, height);
						for (int y = 1; y < stonesHeight; y++)
						{
							EBlockType blockType = EBlockType.SandStones;
							// Runs at most once: a roll below the total rare chance swaps the
							// sandstone for a rare block.
							for (float probability = Random.value; probability < totalRareBlocksProbability; )
							{
								blockType = GetRareBlock(probability);
								break;
							}
							world.CreateBlock(blockType, x, y, z, SDirectionInfo.defaultDirection, pSource, handle);
						}
						minGroundHeightInChunk = stonesHeight;
					}

					// Sand fills from the stone top, or from the chunk floor in higher chunks, up
					// to the surface.
					if (minGroundHeightInChunk < chunkMaxPosY)
					{
						for (int y = minGroundHeightInChunk; y < height; y++)
						{
							world.CreateBlock(EBlockType.Sand, x, y, z, SDirectionInfo.defaultDirection, pSource, handle);
						}

						if (minGroundHeightInChunk <= height)
						{
							world.CreateBlock(EBlockType.Sand, x, height, z, SDirectionInfo.defaultDirection, pSource, handle);
						}
					}

					// Decorations go one block above surfaces inside this chunk and outside a POI.
					// Each branch rolls on its own, and createNpc allows only one successful NPC
					// spawn per chunk.
					if (randomHeight < chunkMaxPosY && !pointIsInPoi)
					{
						if (createNpc && Random.value < 0.003f)
						{
							if (npcManager.GenerateRandomNpcOnBlock(x, height, z))
							{
								createNpc = false;
							}
						}
						else if (Random.value < 0.06f)
						{
							GenerateRandomPlant(x, height + 1, z);
						}
						else if (!isPoiGenerated && Random.value < probabilityForCactus)
						{
							GenerateRandomCactus(x, height + 1, z);
						}
					}
				}
			}

			if (isPoiGenerated)
			{
				// Stored as an offset so a later call for this chunk finds the POI.
				chunk.poiY = (short)(poiPosition.y - pChunkPos.y);
			}
			else
			{
				chunk.poiY = -1;
			}

			if (isPoiGenerated)
			{
				// The current chunk's rectangle is passed so that only neighbouring columns are
				// raised, with sand on top.
				SetTerrainUnderPoi(EBlockType.Sand, poiPosition, new UnityEngine.Rect(pChunkPos.x, pChunkPos.z, CChunk.blockAxisSize, CChunk.blockAxisSize), poiLimits, 0);
			}

			return chunk;
		}

		private void GenerateRandomPlant(int x, int y, int z)
		{
			// Int Random.Range excludes the upper bound, so this always yields 0 and places a
			// desert plant.
			switch (Random.Range(0, 1))
			{
				case 0:
					world.CreateBlock(EBlockType.DesertPlant, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
			}
		}
		private void GenerateMushroom(int x, int y, int z)
		{
			switch (Random.Range(0, 4))
			{
				case 0:
				case 1:
					world.CreateBlock(EBlockType.Mushroom1, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
				case 2:
					world.CreateBlock(EBlockType.Mushroom2, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
			}
		}
		/// <summary>
		/// Does nothing when the debug setting turns trees off. Otherwise the first block is always
		/// placed and each further one with a 50% chance, stopping at the first miss: heights 1, 2
		/// and 3 come with chances of 50%, 25% and 25%.
		/// </summary>
		public void GenerateRandomCactus(int x, int y, int z)
		{
			if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateTrees)
			{
				return;
			}
			world.CreateBlock(EBlockType.Cactus, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
			for (int i = 1; i < 3; i++)
			{
				if (Random.value < 0.5f)
				{
					world.CreateBlock(EBlockType.Cactus, x, y + i, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
				}
				else
				{
					break;
				}
			}
		}
	}
}
