/*
 * Generates field chunks. It reuses or obtains the chunk and may place a field POI. Each column
 * gets a floor and stone at the bottom, Geoil above, and a grass or ground top. Surfaces inside
 * the chunk are then decorated with at most one NPC, grass plants, mushrooms, and trees from the
 * world's tree generator. The chunk's poiY keeps the POI height between calls.
 */
using SolvoTix;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

//--------------------------------------------------------------------------------------------------
namespace CraftingDead
{
	public sealed class CFieldChunkGenerator : CChunkGenerator
	{
		public CFieldChunkGenerator(EBiomeType pBiomeType)
			: base(pBiomeType)
		{
		}

		protected override CChunk GenerateRandomChunk(CPosition3 pChunkPos, ESource pSource)
		{
			int chunkPosY = pChunkPos.y;
			int chunkMaxPosY = chunkPosY + CChunk.blockAxisSize;
			int chunkMaxPosYExcluded = chunkMaxPosY - 1;
			bool isFirstChunk = pChunkPos.y == 0;
			int height = 0;
			bool createNpc = true;
			// The tree chance is drawn once per chunk, from 0 to 0.016.
			float probabilityForTree = Random.Range(0f, 0.016f);

			var poiLimits = SPoiPosInfo.empty;
			int poiPosY = 0;
			UnityEngine.Rect poiRect = emptyRect;
			bool isPoiGenerated = false;
			CPosition3 poiPosition = CPosition3.zero;

			CChunk chunk;
			if (world.GetChunkByChunkPosition(pChunkPos, out chunk))
			{
				// An offset of -1 means no POI. Otherwise the POI height is rebuilt, and new POIs
				// and trees are suppressed.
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

			chunk.biomeType = EBiomeType.Field;
			CChunkHandle handle = new CChunkHandle(chunk);
			// There is a 5% chance of trying a POI 2 to 7 blocks from the chunk corner. It is kept
			// only if the surface there lies in this chunk below its top layer and SetPoi accepts
			// it.
			if (!isPoiGenerated && 0.05f >= Random.value)
			{
				int x = pChunkPos.x + Random.Range(2, 8);
				int z = pChunkPos.z + Random.Range(2, 8);
				int randomHeight = terrainGenerator.GetRandomHeight(x, z);

				if (randomHeight >= chunkPosY && randomHeight < chunkMaxPosYExcluded && !CScriptableSingleton<CConfigDebug>.Instance.noGeneratePOI)
				{
					string randomPoi = CConfigTerrain.GetRandomPoi(EBiomeType.Field);
					poiPosition.x = x;
					poiPosition.y = randomHeight;
					poiPosition.z = z;
					if (randomPoi != null && poiGenerator.SetPoi(poiPosition, randomPoi, out poiLimits, false))
					{
						poiPosY = randomHeight;
						isPoiGenerated = true;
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

					// Skip columns whose terrain ends below this chunk.
					if (randomHeight < chunkPosY)
					{
						continue;
					}

					int minGroundHeightInChunk = chunkPosY;
					bool pointIsInPoi = isPoiGenerated && poiRect.Contains(new Vector2(x, z));

					if (pointIsInPoi)
					{
						height = poiPosY;
					}
					else
					{
						// Clamp to the top layer; the rest of the column belongs to the chunk
						// above.
						height = Math.Min(randomHeight, chunkMaxPosYExcluded);
					}
					if (isFirstChunk)
					{
						world.CreateBlock(EBlockType.Undestroyable1, x, 0, z, SDirectionInfo.defaultDirection, pSource, handle);
						// The stone layer is 4 to 10 blocks from Perlin noise, never above the
						// column height.
						int stonesHeight = (int)(Mathf.PerlinNoise(x * 0.1f, z * 0.1f) * 6f) + 4;
						stonesHeight = Mathf.Min(stonesHeight, height);
						for (int y = 1; y < stonesHeight; ++y)
						{
							EBlockType blockType = EBlockType.Stones;
							// A roll under the total rare chance is replaced by GetRareBlock's
							// pick; the loop body runs at most once.
							for (float probability = Random.value; probability < totalRareBlocksProbability; )
							{
								blockType = GetRareBlock(probability);
								break;
							}
							world.CreateBlock(blockType, x, y, z, SDirectionInfo.defaultDirection, pSource, handle);
						}
						minGroundHeightInChunk = stonesHeight;
					}

					if (minGroundHeightInChunk < chunkMaxPosY)
					{
						for (int y = minGroundHeightInChunk; y < height; y++)
						{
							world.CreateBlock(EBlockType.Geoil, x, y, z, SDirectionInfo.defaultDirection, pSource, handle);
						}

						if (minGroundHeightInChunk <= height)
						{
							// Grass goes only where the real surface is in this chunk; a clamped
							// column, which continues upward, gets Ground.
							EBlockType topBlockType = randomHeight < chunkMaxPosY ? EBlockType.Grass : EBlockType.Ground;
							world.CreateBlock(topBlockType, x, height, z, SDirectionInfo.defaultDirection, pSource, handle);
						}
					}

					// Each else-if draws a fresh roll, so later options only get the columns that
					// earlier ones passed on. The order is 0.3% NPC (one success per chunk), 6%
					// plant, 0.25% mushroom, then the per-chunk tree chance.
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
						else if (Random.value < 0.0025f)
						{
							GenerateMushroom(x, height + 1, z);
						}
						else if (!isPoiGenerated && Random.value < probabilityForTree)
						{
							treeGenerator.GenerateRandomTree(x, height + 1, z, EBiomeType.Field);
						}
					}
				}
			}

			if (isPoiGenerated)
			{
				// Offset from the chunk's y, read back at the top of this method.
				chunk.poiY = (short)(poiPosition.y - pChunkPos.y);
			}
			else
			{
				chunk.poiY = -1;
			}

			if (isPoiGenerated)
			{
				// Raises the neighbouring columns around the POI with grass on top; the chunk's
				// own rectangle is excluded.
				SetTerrainUnderPoi(EBlockType.Grass, poiPosition, new UnityEngine.Rect(pChunkPos.x, pChunkPos.z, CChunk.blockAxisSize, CChunk.blockAxisSize), poiLimits, 0);
			}

			return chunk;
		}

		private void GenerateRandomPlant(int x, int y, int z)
		{
			// Always 0, since int Random.Range excludes its upper bound.
			switch (Random.Range(0, 1))
			{
				case 0:
					world.CreateBlock(EBlockType.GrassPlant, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
			}
		}
		private void GenerateMushroom(int x, int y, int z)
		{
			// 0 or 1 gives Mushroom1 (50%), 2 gives Mushroom2 (25%), and 3 places nothing (25%).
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
	}
}
