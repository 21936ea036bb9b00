/*
 * Spawn settings for one NPC kind: the first day it may appear, separate day and night
 * probabilities, and a per-day increase that only enemy entries get.
 */
namespace CraftingDead
{
  using System;
  using UnityEngine;

  [Serializable]
  public struct SNpcGeneratorData
  {
    [Tooltip("Od ktoreho dna sa zacne objavovat")]
    [SerializeField] public int minDaysCount;

    [Tooltip("Pravdepodobnost generovania cez den")]
    [SerializeField] private float dayProbability;

    [Tooltip("Pravdepodobnost generovania cez noc")]
    [SerializeField] private float nightProbability;

    [Tooltip("Zvysenie pravdepodobnosti pri kazdom novom dni")]
    [SerializeField] private float probabilityIncreasePerDay;

    /// <summary>
    /// Uses one probability for both day and night and defaults to non-enemy, so there is no daily
    /// increase. The four-argument form defaults to enemy instead.
    /// </summary>
    public SNpcGeneratorData(int pMinDaysCount, float pProbability, bool pIsEnemy = false)
        : this(pMinDaysCount, pProbability, pProbability, pIsEnemy)
    {
    }

    public SNpcGeneratorData(int pMinDaysCount, float pDayProbability, float pNightProbability, bool pIsEnemy = true)
    {
      this.minDaysCount = pMinDaysCount;

      this.dayProbability = pDayProbability;
      this.nightProbability = pNightProbability;

      this.probabilityIncreasePerDay = pIsEnemy ? 0.01f : 0.00f;
    }


    /// <summary>
    /// Zjisti pravdepodobnost danou pro denni dobu a dny
    /// </summary>
    /// <param name="isDay"></param>
    /// <param name="dayCount"></param>
    /// <returns></returns>
    public float GetProbability(bool isDay, int dayCount)
    {
      float result = isDay ? dayProbability : nightProbability;

      // Non-enemies return the base value unchanged. Enemies add 0.01 per day plus a table value
      // that cycles every five days. Example: dayCount 7 adds 0.07 plus entry (7-1)%5 = 1.
      // dayCount must be at least 1 here.
      if (probabilityIncreasePerDay > 0)
      {
        //Pridame pravdepbodonost z dne samotnehom dale s pripadny random z danho nastaveni
        result += probabilityIncreasePerDay * dayCount + CConfigNPC.additionalEnemyProbabilityPerDay[(dayCount - 1) % 5];
      }

      return result;
    }

  }
}
