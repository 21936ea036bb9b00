namespace CraftingDead
{
  using SolvoTix;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  /// <summary>
  /// Konfigurak pro generovani terenu
  /// </summary>
  public static class CConfigTerrain
  {
    /// <summary>
    /// Kolik bude kusu bloku nejvice vedle sebe skupina
    /// </summary>
    public const int C_RARE_BLOCKS_GROUP_COUNT = 4;

    /// <summary>
    /// Pravdepodobnost vygenerovani travicky 
    /// </summary>
    public const float C_GRASS_PROBABILITY = 0.06f;

    /// <summary>
    /// Pravdepodobnost vygenerovani houby
    /// </summary>
    public const float C_MUSHROOM_PROBABILITY = 0.0025f;

    /// <summary>
    /// Minimalni pravdepodobnost vygenerovani stromu v lese 
    /// </summary>
    public const float C_TREES_PROBABILITY_MIN = 0.0f;

    /// <summary>
    /// Maximalni pravdepodobnost vygenerovani stromu v lese 
    /// </summary>
    public const float C_TREES_PROBABILITY_MAX = 0.016f;

    /// <summary>
    /// Pravdepodobnost generovani maleho stromu 
    /// </summary>
    public const float C_TREE_SMALL_PROBABILITY = 0.60f;

    /// <summary>
    /// Pravdepodobnost generovani stredniho stromu 
    /// </summary>
    public const float C_TREE_MEDIUM_PROBABILITY = 0.25f;

    /// <summary>
    /// Minimalni hodnota Y pro generovani terenu
    /// </summary>
    public const int C_GEN_MIN_HEIGHT = 5;

    /// <summary>
    /// Maximalni hodnota Y pro generovani terenu
    /// </summary>
    public const int C_GEN_MAX_HEIGHT = 64;

    /// <summary>
    /// Minimalni hodnota Y pro generovani ruda
    /// </summary>
    public const int C_RARES_MIN_HEIGHT = 4;

    /// <summary>
    /// Maximalni hodnota Y pro generovani ruda
    /// </summary>
    public const int C_RARES_MAX_HEIGHT = 10;

    /// <summary>
    /// Height band for ores, e.g. 10 - 4 = 6; it stays correct only while both bounds stay
    /// constants.
    /// </summary>
    public const int C_RARES_HEIGHT_DIFF = C_RARES_MAX_HEIGHT - C_RARES_MIN_HEIGHT;

    public const int C_PLAIN_WORLD_SIZE = 30;

    /// <summary>
    /// Zakladni typ biotopu pro prvni vlozeni do mapy
    /// </summary>
    public const EBiomeType INITIAL_BIOME_TYPE = EBiomeType.Field;

    /// <summary>
    /// Pocet chunku na jeden biom, musi byt alespon: MINIMAL_BIOME_SIZE^2
    /// </summary>
    public const int MINIMAL_CHUNKS_BIOME = 150;

    /// <summary>
    /// Pocet bloku na jeden biom, z banao duvodu ne 16 ? aby se biomy prekryvaly 
    /// </summary>
    public const int MINIMAL_BIOME_SIZE = 15;

    /// <summary>
    /// Pravdepodobnost zmeneni biotopu
    /// </summary>
    public const float CHANCE_TO_BIOTOP_CHANGE = 0.99f;

    /// <summary>
    /// Pravdepodobnost vytvoreni PoI 
    /// </summary>
    public const float CHANCE_TO_POI_CREATE = 0.05f;


    /// <summary>
    /// Polozky pro generovani POI, pokud Biom == "All" => vsude
    /// </summary>
    private static readonly List<SPoiInfo> biotopPoi = new List<SPoiInfo>()
          {
              new SPoiInfo(EBiomeType.All, "Tower", 0.0005f),
              new SPoiInfo(EBiomeType.All, "Small zombie fort", 0.0005f),
              new SPoiInfo(EBiomeType.All, "Small ruin", 0.0005f),
              new SPoiInfo(EBiomeType.Field, "Well", 0.0005f),
              new SPoiInfo(EBiomeType.All, "Pyramid", 0.0005f),
              new SPoiInfo(EBiomeType.All, "MiniStone", 0.0025f),
              new SPoiInfo(EBiomeType.All, "MiniStoneIron", 0.008f),
              new SPoiInfo(EBiomeType.All, "MiniStoneCoal", 0.008f),
              new SPoiInfo(EBiomeType.All, "MiniStoneGold", 0.0025f),
              new SPoiInfo(EBiomeType.All, "MiniWood", 0.005f),
              new SPoiInfo(EBiomeType.Field, "Lake", 0.0007f),
              new SPoiInfo(EBiomeType.All, "MiniStone", 0.005f)
          };

    /// <summary>
    /// POI spodni cast
    /// </summary>
    public readonly static List<SPoiInfo> biotopPoiUnder = new List<SPoiInfo>()
          {
              new SPoiInfo(EBiomeType.Field, "UnderLake", 0.001f)
          };

    /// <summary>
    /// Nastaveni pro rizene generovani rud. <EBlockType, Probability>
    /// </summary>
    public readonly static List<SolvoTix.Tuple<EBlockType, float>> blocksRareGeneratorData = new List<SolvoTix.Tuple<EBlockType, float>>()
          {
              new SolvoTix.Tuple<EBlockType, float>(EBlockType.Coal, 0.05f),
              new SolvoTix.Tuple<EBlockType, float>(EBlockType.Diamond, 0.005f),
              new SolvoTix.Tuple<EBlockType, float>(EBlockType.Ruby, 0.005f),
              new SolvoTix.Tuple<EBlockType, float>(EBlockType.Gold, 0.01f),
              new SolvoTix.Tuple<EBlockType, float>(EBlockType.Iron, 0.05f)
          };

    /// <summary>
    /// Generatory biotopu
    /// </summary>
    public static readonly Dictionary<EBiomeType, CChunkGenerator> chunkGenerators = new Dictionary<EBiomeType, CChunkGenerator>(new EBiomeTypeComparer())
          {
              { EBiomeType.Field, new CFieldChunkGenerator(EBiomeType.Field)},
              { EBiomeType.Desert, new CDesertChunkGenerator(EBiomeType.Desert)},
              { EBiomeType.Tundra, new CTundraChunkGenerator(EBiomeType.Tundra)},
          };

    /// <summary>
    /// Kontejner nastaveni jednoho biotopu
    /// </summary>
    public struct SBiomeGenerateInfo
    {
      /// <summary>
      /// Povolene biotopy, pokud je na okoli nalezen nejaky nejaky povoleny biom, tak se nebude moct biom
      /// vygenerovat, v setu muze byt samotny biom.
      /// </summary>
      public List<EBiomeType> possibleBiomes;

      /// <summary>
      /// Zakladni pravdepodobnost
      /// </summary>
      public float probability;

      /// <summary>
      /// Zda je povoleny multiplikator 
      /// </summary>
      public bool multiplierEnabled;


      /// <summary>
      /// Konstruktor
      /// </summary>
      /// <param name="pPossibleGenerators"></param>
      /// <param name="pProbability"></param>
      public SBiomeGenerateInfo(List<EBiomeType> pPossibleBiomes, float pProbability, bool pMultiEnabled = true)
      {
        this.possibleBiomes = pPossibleBiomes;
        this.probability = pProbability;
        this.multiplierEnabled = pMultiEnabled;
      }

    }

    /// <summary>
    /// Nastaveni pro generovani biotopu
    /// </summary>
    public readonly static Dictionary<EBiomeType, SBiomeGenerateInfo> chunkGeneratorsChances = new Dictionary<EBiomeType, SBiomeGenerateInfo>(new EBiomeTypeComparer())
        {
            { EBiomeType.Field, new SBiomeGenerateInfo(new List<EBiomeType> { EBiomeType.None }, 10)},          
            { EBiomeType.Desert, new SBiomeGenerateInfo(new List<EBiomeType> { EBiomeType.Tundra }, 10)},
            { EBiomeType.Tundra, new SBiomeGenerateInfo(new List<EBiomeType> { EBiomeType.Desert }, 10)},
        };

    /// <summary>
    /// Nastaveni generovani tundry
    /// </summary>
    public struct Tundra
    {
      /// <summary>
      /// Pravdepodobnost generovani snehu
      /// </summary>
      public const float C_SNOW_PROBABILITY = 0.0025f;
    }

    public static string[] GetAllPoiNames()
    {
      return biotopPoi.Select(x => x.name).ToArray();
    }

    /// <summary>
    /// Vraci vygenerovany chunk
    /// </summary>
    /// <param name="pActual"></param>
    /// <param name="pNeighboursBiomes"></param>
    /// <param name="pBiomeGenMultipliers"></param>
    /// <returns></returns>
    public static CChunkGenerator GetRandomBiomeGenerator(EBiomeType pActual, EBiomeType[] pNeighboursBiomes, int[] pBiomeGenMultipliers)
    {
      // Total weight of the biomes allowed next to these neighbours, used to normalise the draw.
      float allProb = 0;
      // Position of the entry in chunkGeneratorsChances; pBiomeGenMultipliers is indexed by this
      // order, so the array must have at least one slot per entry.
      int i = 0;

      List<SolvoTix.Tuple<EBiomeType, int>> usableBiomes = new List<SolvoTix.Tuple<EBiomeType, int>>();

      //Zjisti kolik je celkovych moznosti a zjisti zda je povoleny generator
      //PO UPRAVENI KDEKOLIV TODLE UPRAVIT!
      //nenastavime si velikost listu podle chunkGeneratorsChances protoze usableBiomes se classi v zavislosti na sousedicich biomech
      foreach (var item in chunkGeneratorsChances)
      {
        var biomeGeneratorInfo = item.Value;

        bool isPossible = true;
        //Neobsahuje list s neposlednejsimi biomy tento biom?
        for (int j = biomeGeneratorInfo.possibleBiomes.Count, k = 0; k < j; k++)
        {
          EBiomeType bt = biomeGeneratorInfo.possibleBiomes[k];

          if (bt == EBiomeType.None)
            continue;

          if (Array.IndexOf(pNeighboursBiomes, bt) >= 0)
          {
            // Only reached when the biome is rejected, so the overwritten value is never used for
            // weighting.
            chunkGeneratorsChances.TryGetValue(bt, out biomeGeneratorInfo);
            isPossible = false;
            break;
          }
        }

        if (isPossible)
        {
          // Weight is base probability times the caller's counter, e.g. 10 * 3 = 30.
          allProb += (biomeGeneratorInfo.probability * pBiomeGenMultipliers[i]);

          //PO UPRAVENI KDEKOLIV TODLE UPRAVIT!
          usableBiomes.Add(new SolvoTix.Tuple<EBiomeType, int>(item.Key, i));
        }

        i++;
      }

      //Najde biom, ktery se ma vygenerovat pokud je vice biomu tak random
      float randomItem = UnityEngine.Random.value;
      float runningSum = 0;

      for (int j = usableBiomes.Count, i2 = 0; i2 < j; i2++)
      {
        chunkGeneratorsChances.TryGetValue(usableBiomes[i2].Item1, out SBiomeGenerateInfo biomeGeneratorInfo);

        // Cumulative share of the total; with weights 10 and 30 the steps are 0.25 then 1.0, so
        // any value in [0, 1] picks one biome.
        runningSum += (biomeGeneratorInfo.probability * pBiomeGenMultipliers[usableBiomes[i2].Item2]) / allProb;
        if (runningSum >= randomItem)
        {
          chunkGenerators.TryGetValue(usableBiomes[i2].Item1, out CChunkGenerator chunkGenerator);

          //Nastaveni ruznosti pocitadek aby 
          int index = 0;
          int multiplierIndex = usableBiomes[i2].Item2;

          // Every biome not chosen and not current gets its counter raised, so biomes passed over
          // grow likelier on later draws.
          foreach (var item in chunkGeneratorsChances)
          {
            if (item.Value.multiplierEnabled && pActual != item.Key && multiplierIndex != index)
              pBiomeGenMultipliers[index]++;

            index++;
          }

          return chunkGenerator;
        }
      }

      // Reached when no biome is usable, e.g. every one is excluded by neighbours and allProb is
      // 0; the current biome is kept.
      CDebug.LogWarning("Chyba v nastaveni biom generatoru! Nikdy uz se nezmeni!");
      return chunkGenerators[pActual];
    }


    /// <summary>
    /// Vrati nahodne vybrane POI na zaklade nastaveni pravdepodobnosti
    /// </summary>
    /// <returns>Vrati namen POI</returns>
    public static string GetRandomPoi(EBiomeType pBiomeType)
    {
      float allProb = 0;
      foreach (SPoiInfo item in biotopPoi)
      {
        // Total counts only POIs valid here, entries marked All included.
        if (pBiomeType == item.biome || item.biome == EBiomeType.All)
          allProb += item.probability;
      }

      //Najde biom, ktery se ma vygenerovat pokud je vice biomu tak random
      float randomItem = UnityEngine.Random.value;
      float runningSum = 0;
      foreach (SPoiInfo item in biotopPoi)
      {
        // Only POIs valid here take their share of the draw, as in the total.
        if (pBiomeType == item.biome || item.biome == EBiomeType.All)
        {
          runningSum += item.probability / allProb;
          if (runningSum >= randomItem)
          {
            return item.name;
          }
        }
      }

      CDebug.LogWarning("Spatny vypocet pravdepodobnosti vygenerovani POI");
      // Callers must accept null when nothing was picked.
      return null;
    }


    /// <summary>
    /// Lze zrusit aktivni blok v zavislosti na <paramref name="pSource"/>?
    /// Nasleduji pripady kdy je nutne provest zruseni
    /// </summary>
    /// <param name="pSource">Zdroj</param>
    /// <returns></returns>
    public static bool CanRemoveActualBlock(ESource pSource)
    {
      // Only these sources may overwrite a block that is already present.
      switch (pSource)
      {
        case ESource.PoiGenerator:
        case ESource.DiskLoader:
        case ESource.PlayerGod:
          return true;

        default:
          return false;
      }
    }

    /// <summary>
    /// Zda lze nastavit flag PROCESSED_FLAG_BIT
    /// </summary>
    /// <param name="pSource"></param>
    /// <returns></returns>
    public static bool CanSetProcessedState(ESource pSource)
    {
      // Decoration and POI passes leave the processed bit unset.
      switch (pSource)
      {
        case ESource.BushGenerator:
        case ESource.TreeGenerator:
        case ESource.PoiGenerator:
        case ESource.PoiTerrainGenerator:
          return false;

        default:
          return true;
      }
    }

    /// <summary>
    /// Zda se budou dany chunk nadale zpracovavat
    /// </summary>
    /// <param name="pSource"></param>
    /// <returns></returns>
    public static bool ShouldProcessChunksNow(ESource pSource)
    {
      // Only world creation, disk load and respawn process chunks at once; every other source
      // defers.
      switch (pSource)
      {
        case ESource.InitWorldGenerator:
        case ESource.InitDiskLoader:
        case ESource.RespawnLoader:
          return true;

        default:
          return false;
      }
    }
  }
}
