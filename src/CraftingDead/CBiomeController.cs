/*
 * Assigns a biome type to each square cell of the world and hands out the chunk generator for a
 * chunk position. Init must run first: it prepares every configured generator, creates the empty
 * cell map and stores the starting biome. GetRandomGenerator then reuses a cell's stored biome if
 * it has one. Otherwise, with the configured chance, it picks a new biome from the neighbouring
 * cells and the last generated type, and stores it. If that roll fails, it keeps the last type.
 * GetBiomeFromPosition reads the same map.
 */
using System.Collections.Generic;
using UnityEngine;
using SolvoTix;

namespace CraftingDead
{
	public class CBiomeController : System.Object
	{
		/// <summary>
		/// Maps a cell key (position divided by minimalSizeBiome) to its biome; the methods here
		/// only add entries and never replace them.
		/// </summary>
		private Dictionary<CPosition2, EBiomeType> biomeMap;
		/// <summary>
		/// Biome handed out when a cell stays unassigned; it is updated each time a new biome is
		/// picked.
		/// </summary>
		private EBiomeType lastGeneratedBiomeType;
		/// <summary>
		/// Cell width in blocks: the biome size in chunks times CChunk.blockAxisSize. For example,
		/// a size of 3 gives cells three chunk widths wide.
		/// </summary>
		private int minimalSizeBiome;
		private float chanceToBiotopChange;

		private CPosition2 chunkposBiomeChange;
		private CPosition2[] nearPositions;
		/// <summary>
		/// One weight per configured generator; Init sets each to 1, and they are passed on to
		/// CConfigTerrain.GetRandomBiomeGenerator.
		/// </summary>
		private int[] biomeGenMultipliers;

		public CBiomeController()
		{
		}
		public CChunkGenerator Init(CPosition2 pBiomePos, int pBiomeSizeInChunks, EBiomeType pBiomeType, float pChanceToBiotopChange)
		{
			int numBiomesForGenerate = CConfigTerrain.chunkGeneratorsChances.Count;

			biomeGenMultipliers = new int[numBiomesForGenerate];
			for (int i = 0; i < numBiomesForGenerate; i++)
			{
				biomeGenMultipliers[i] = 1;
			}

			// Offsets within range 1 of the origin, used to look up the neighbouring cells.
			nearPositions = CUtility.GetNearPositionsToRange(CPosition2.zero, 1);
			biomeMap = new Dictionary<CPosition2, EBiomeType>(new CPosition2Comparer());
			minimalSizeBiome = pBiomeSizeInChunks * CChunk.blockAxisSize;
			chanceToBiotopChange = pChanceToBiotopChange;
			foreach (KeyValuePair<EBiomeType, CChunkGenerator> chunkGenerator in CConfigTerrain.chunkGenerators)
			{
				chunkGenerator.Value.Init();
			}
			CConfigTerrain.chunkGenerators.TryGetValue(pBiomeType, out CChunkGenerator chunkGen);
			// The start position is divided the same way as in GetRandomGenerator, so that method
			// finds this cell later.
			CPosition2 biomePos = pBiomePos / minimalSizeBiome;
			biomeMap.Add(biomePos, pBiomeType);
			lastGeneratedBiomeType = chunkGen.generatorType;
			return chunkGen;
		}

		public CChunkGenerator GetGenerator(EBiomeType pBiomeType)
		{
			CConfigTerrain.chunkGenerators.TryGetValue(pBiomeType, out CChunkGenerator generator);
			return generator;
		}

		public CChunkGenerator GetRandomGenerator(CPosition2 pChunkPos)
		{
			// Integer division gives every position inside one cell the same key, so once a cell
			// is stored, all its chunks share the biome.
			CPosition2 biomePos = new CPosition2()
			{
				x = pChunkPos.x / minimalSizeBiome,
				y = pChunkPos.y / minimalSizeBiome
			};

			//jestli uz ma posici biomu, vratim ho a ne random
			if (biomeMap.TryGetValue(biomePos, out EBiomeType biomeType))
			{
				if (CConfigTerrain.chunkGenerators.TryGetValue(biomeType, out CChunkGenerator chunkGenerator))
				{
					return chunkGenerator;
				}
				else
				{
					CDebug.LogWarning("Chyba pri hledani chunk generatoru!");
					return GetGenerator(lastGeneratedBiomeType);
				}
			}

			// Neighbour cells without an entry yield the enum's default value from TryGetValue;
			// index 0 is never written and keeps that default as well.
			int nearLength = nearPositions.Length;
			EBiomeType[] nearGenerators = new EBiomeType[nearLength];
			for (int itPos = 1; itPos < nearLength; itPos++)
			{
				//posunu vsechny pozice do nultiho bodu minimalsizebiomu a zjistuji jestli existuje biom v slovniku a vrati se jeho biomeType, pokud ne vraci se biomeType 0 - ten je dan v view (enum EBiomeType)
				biomeMap.TryGetValue(biomePos + nearPositions[itPos], out nearGenerators[itPos]);
			}

			//2fs - kazdej chunk ma sanci svoji proti biomByteuzi s danou pravdepodobnosti - mozna se pusti biom a pusti se nasledujici a tak dokola
			if (Random.value <= chanceToBiotopChange)
			{
				// Runs only when the roll succeeds. When it fails, nothing is stored, the last
				// generated biome is returned, and a later call for the same cell rolls again.
				CChunkGenerator nextChunkGenerator = CConfigTerrain.GetRandomBiomeGenerator(lastGeneratedBiomeType, nearGenerators, biomeGenMultipliers);
				if (nextChunkGenerator == null)
				{
					CDebug.LogError("Spatne definovane biomy (EBiomeType) - nedostatecny pocet");
					return GetGenerator(EBiomeType.Field);
				}
				lastGeneratedBiomeType = nextChunkGenerator.generatorType;
				// Add cannot collide here, because the lookup at the top found no entry for this
				// cell.
				biomeMap.Add(biomePos, lastGeneratedBiomeType);
			}
			return GetGenerator(lastGeneratedBiomeType);

		}

		/// <summary>
		/// Cells not yet assigned return the enum's default value.
		/// </summary>
		public EBiomeType GetBiomeFromPosition(CPosition2 pPos)
		{
			CPosition2 biomePos = new CPosition2()
			{
				x = pPos.x / minimalSizeBiome,
				y = pPos.y / minimalSizeBiome
			};

			biomeMap.TryGetValue(biomePos, out EBiomeType biomeType);
			return biomeType;
		}
	}
}
