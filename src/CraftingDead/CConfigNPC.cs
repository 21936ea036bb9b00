using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// NPC tables: how likely each type spawns, where, how it treats the player, and the enemy
    /// waves of the nights.
    /// </summary>
    public static class CConfigNPC
    {
        /// <summary>
        /// Spawn chances of each type: first day, day and night weight (enemies grow likelier each
        /// day).
        /// </summary>
        public static readonly Dictionary<ENpcType, SNpcGeneratorData> npcGeneratorData = new Dictionary<ENpcType, SNpcGeneratorData>(new ENpcTypeComparer())
        {
            { ENpcType.Zombie, new SNpcGeneratorData(1, 0.3f, 0.6f) },
            { ENpcType.Skeleton, new SNpcGeneratorData(3, 0.1f, 0.4f) },
            { ENpcType.Chicken, new SNpcGeneratorData(1, 0.5f) },
            // Bees fly by day and mostly rest at night; they do not grow likelier.
            { ENpcType.Bee, new SNpcGeneratorData(1, 0.3f, 0.1f, false) },
        };

        /// <summary>
        /// How each type treats the player.
        /// </summary>
        private static readonly Dictionary<ENpcType, ENpcCategory> npcCategories = new Dictionary<ENpcType, ENpcCategory>(new ENpcTypeComparer())
        {
            { ENpcType.Zombie, ENpcCategory.Enemy },
            { ENpcType.Skeleton, ENpcCategory.Enemy },
            { ENpcType.Chicken, ENpcCategory.Friendly },
            // A bee stings, but it is wildlife and not part of the night's enemies.
            { ENpcType.Bee, ENpcCategory.Neutral },
        };

        /// <summary>
        /// Types of each category that may spawn in each biome.
        /// </summary>
        private static readonly Dictionary<ENpcCategory, Dictionary<EBiomeType, ENpcType[]>> npcsByBiome = new Dictionary<ENpcCategory, Dictionary<EBiomeType, ENpcType[]>>
        {
            {
                ENpcCategory.Enemy, new Dictionary<EBiomeType, ENpcType[]>(new EBiomeTypeComparer())
                {
                    { EBiomeType.Field, new[] { ENpcType.Zombie, ENpcType.Skeleton } },
                    { EBiomeType.Desert, new[] { ENpcType.Zombie, ENpcType.Skeleton } },
                    { EBiomeType.Tundra, new[] { ENpcType.Zombie, ENpcType.Skeleton } },
                }
            },
            {
                // Survival's wildlife: chickens where grass grows, bees where it is warm.
                ENpcCategory.Neutral, new Dictionary<EBiomeType, ENpcType[]>(new EBiomeTypeComparer())
                {
                    { EBiomeType.Field, new[] { ENpcType.Chicken, ENpcType.Bee } },
                    { EBiomeType.Desert, new[] { ENpcType.Bee } },
                    { EBiomeType.Tundra, new[] { ENpcType.Chicken } },
                }
            },
            {
                // Creative's harmless animals.
                ENpcCategory.Friendly, new Dictionary<EBiomeType, ENpcType[]>(new EBiomeTypeComparer())
                {
                    { EBiomeType.Field, new[] { ENpcType.Chicken } },
                    { EBiomeType.Desert, new[] { ENpcType.Chicken } },
                    { EBiomeType.Tundra, new[] { ENpcType.Chicken } },
                }
            },
        };

        /// <summary>
        /// Factor of an enemy's extra night sight, by (day - 1) % 5: it grows through each five
        /// days.
        /// </summary>
        public static readonly float[] increaseEnemyVisibilityRangeAtNightPerDay = { 0.6f, 0.7f, 0.8f, 0.9f, 1f };

        /// <summary>
        /// Extra spawn weight of enemies, by (day - 1) % 5: every fifth day is the worst.
        /// </summary>
        public static readonly float[] additionalEnemyProbabilityPerDay = { 0f, 0.02f, 0.04f, 0.06f, 0.1f };

        /// <summary>
        /// Enemy waves sent at the player when the night of the day begins.
        /// </summary>
        public static readonly CEnemyWaveManager enemyWaveManager = CreateEnemyWaveManager();

        /// <summary>
        /// The types of pCategory that may spawn in pBiome; false when there are none.
        /// </summary>
        public static bool GetPossibleNPC(ENpcCategory pCategory, EBiomeType pBiome, out ENpcType[] pNpcTypes)
        {
            pNpcTypes = null;
            Dictionary<EBiomeType, ENpcType[]> byBiome;
            if (!npcsByBiome.TryGetValue(pCategory, out byBiome) || !byBiome.TryGetValue(pBiome, out pNpcTypes))
            {
                return false;
            }
            return pNpcTypes.Length > 0;
        }

        /// <summary>
        /// How the type treats the player; None for an unknown type.
        /// </summary>
        public static ENpcCategory GetCategory(ENpcType pNpcType)
        {
            ENpcCategory category;
            return npcCategories.TryGetValue(pNpcType, out category) ? category : ENpcCategory.None;
        }

        private static CEnemyWaveManager CreateEnemyWaveManager()
        {
            CEnemyWaveManager waveManager = new CEnemyWaveManager();
            waveManager.MinDistanceFromPlayer = 15f;
            waveManager.Add(5, 3);
            waveManager.Add(10, 5);
            waveManager.Add(15, 8);
            waveManager.Add(20, 10);
            waveManager.Add(25, 12);
            waveManager.Add(30, 15);
            return waveManager;
        }
    }
}
