/*
 * Generates tundra chunks. It reuses or obtains the chunk and may place a tundra POI. Each column
 * gets a floor and stone at the bottom, Geoil above and SnowGround on top. Surfaces inside the
 * chunk are then decorated with at most one NPC, snow patches, snow plants and trees. The chunk's
 * poiY keeps the POI height between calls, and SetTerrainUnderPoi raises ground around a new POI.
 */
using SolvoTix;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

//--------------------------------------------------------------------------------------------------
namespace CraftingDead
{
	public sealed class CTundraChunkGenerator : CChunkGenerator
	{
		public CTundraChunkGenerator(EBiomeType pBiomeType)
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
				// A stored offset other than -1 restores the POI height and blocks new POIs and
				// trees.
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

			chunk.biomeType = EBiomeType.Tundra;
			CChunkHandle handle = new CChunkHandle(chunk);
			// There is a 5% chance of trying a POI 2 to 7 blocks from the chunk corner, kept only
			// when the surface there sits in this chunk below its top layer.
			if (!isPoiGenerated && 0.05f >= Random.value)
			{
				int x = pChunkPos.x + Random.Range(2, 8);
				int z = pChunkPos.z + Random.Range(2, 8);
				int randomHeight = terrainGenerator.GetRandomHeight(x, z);

				if (randomHeight >= chunkPosY && randomHeight < chunkMaxPosYExcluded && !CScriptableSingleton<CConfigDebug>.Instance.noGeneratePOI)
				{
					string randomPoi = CConfigTerrain.GetRandomPoi(EBiomeType.Tundra);
					poiPosition.x = x;
					poiPosition.y = randomHeight;
					poiPosition.z = z;
					if (randomPoi != null && poiGenerator.SetPoi(poiPosition, randomPoi, out poiLimits, false))
					{
						poiPosY = randomHeight;
						isPoiGenerated = true;
						// Width counts both limits, so limits from -1 to 1 give 3 blocks.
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

					// Columns ending below this chunk are skipped.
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
						// Taller terrain is clamped to the top layer and continues in the chunk
						// above.
						height = Math.Min(randomHeight, chunkMaxPosYExcluded);
					}
					if (isFirstChunk)
					{
						world.CreateBlock(EBlockType.Undestroyable1, x, 0, z, SDirectionInfo.defaultDirection, pSource, handle);
						// Bottom chunk only: the floor at y 0 and 4 to 10 stone blocks, capped at
						// the column height.
						int stonesHeight = (int)(Mathf.PerlinNoise(x * 0.1f, z * 0.1f) * 6f) + 4;
						stonesHeight = Mathf.Min(stonesHeight, height);
						for (int y = 1; y < stonesHeight; ++y)
						{
							EBlockType blockType = EBlockType.Stones;
							// The loop body runs at most once, swapping in a rare block when the
							// roll is under the total rare chance.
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
							// SnowGround is the top for clamped columns too, unlike the field
							// biome's Ground.
							world.CreateBlock(EBlockType.SnowGround, x, height, z, SDirectionInfo.defaultDirection, pSource, handle);
						}
					}

					// Each else-if draws a fresh roll. The order is 0.3% NPC (one success per
					// chunk), 0.25% snow patch, 6% plant, then the per-chunk tree chance.
					if (randomHeight < chunkMaxPosY && !pointIsInPoi)
					{
						if (createNpc && Random.value < 0.003f)
						{
							if (npcManager.GenerateRandomNpcOnBlock(x, height, z))
							{
								createNpc = false;
							}
						}
						else if (Random.value < 0.0025f)
						{
							GenerateSnow(x, height + 1, z);
						}
						else if (Random.value < 0.06f)
						{
							GenerateRandomPlant(x, height + 1, z);
						}
						else
						{
							if (!isPoiGenerated && Random.value < probabilityForTree)
							{
								treeGenerator.GenerateRandomTree(x, height + 1, z, EBiomeType.Tundra);
							}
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
				// Raises the neighbouring columns around the POI with SnowGround on top.
				SetTerrainUnderPoi(EBlockType.SnowGround, poiPosition, new UnityEngine.Rect(pChunkPos.x, pChunkPos.z, CChunk.blockAxisSize, CChunk.blockAxisSize), poiLimits, 0);
			}

			return chunk;
		}

		private void GenerateRandomPlant(int x, int y, int z)
		{
			// 0 or 1 with equal chance, giving SnowPlant or SnowPlant2.
			switch (Random.Range(0, 2))
			{
				case 0:
					world.CreateBlock(EBlockType.SnowPlant, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
				case 1:
					world.CreateBlock(EBlockType.SnowPlant2, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
					break;
			}
		}
		/// <summary>
		/// Scatters snow over a 3 by 3 area from (pX, pZ) toward +x and +z. A row is skipped with a
		/// 35% chance and each cell in a kept row with 35%. A kept cell stacks up to 3 snow blocks
		/// from pY - 1 upward, stopping at the first 50% miss, so a cell can end up empty.
		/// </summary>
		private void GenerateSnow(int pX, int pY, int pZ)
		{
			for (int x = 0; x < 3; x++)
			{
				if (Random.value < 0.35f)
				{
					continue;
				}

				for (int z = 0; z < 3; z++)
				{
					if (Random.value < 0.35f)
					{
						continue;
					}
						for (int y = -1; y < 2; y++)
						{
							if (Random.value < 0.5f) break;
							world.CreateBlock(EBlockType.Snow, x + pX, y + pY, z + pZ, SDirectionInfo.defaultDirection, ESource.BushGenerator, null);
						}
				}
			}
		}
	}
}
