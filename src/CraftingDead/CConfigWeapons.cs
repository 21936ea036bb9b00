/*
 * Weapon stats come from one table keyed by item block type. Each WeaponInfo entry holds damage,
 * weapon type and knockback force. Its CreateDamageInfo overloads copy those three values into a
 * DamageInfo, along with an optional DamageSource built from the given transforms and damageable.
 * GetWeaponInfo and IsWeaponType read the table, and GetArrowType maps a weapon material to its
 * arrow block. C_HAND_WEAPON_INFO sits outside the table and gives the bare-hand values: damage 1
 * and zero force.
 */
namespace CraftingDead
{
  using SolvoTix;
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  /// <summary>
  /// Informace o zbrani
  /// </summary>
  [Serializable]
  public struct WeaponInfo
  {
    /// <summary>
    /// Damage 
    /// </summary>
    [Tooltip("Hodnota damage")]
    public int damage;

    /// <summary>
    /// Typ zbrane
    /// </summary>
    [Tooltip("Typ zbrane")]
    public EWeaponType type;

    /// <summary>
    /// Sila odhodeni
    /// </summary>
    [Tooltip("Sila odhodenia")]
    public float force;


    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="pDamage">Nastaveni hodnoty poskozeni-damage</param>
    public WeaponInfo(int pDamage, EWeaponType pType, float pForce = 0)
    {
      // A struct constructor must assign every field. Force defaults to 0, so table entries built
      // without it, such as the arrows and spikes, deal damage with no knockback.
      this.damage = pDamage;
      this.type = pType;
      this.force = pForce;
    }


    /// <summary>
    /// Vytvori informaci o zraniti
    /// </summary>
    /// <param name="pSource"></param>
    /// <returns></returns>
    public DamageInfo CreateDamageInfo(DamageSource? pSource = null)
    {
      // pSource stays null when omitted, so the DamageInfo carries no source at all. This is the
      // only overload that allows that.
      return new DamageInfo(damage, type, force, pSource);
    }

    /// <summary>
    /// Vytvori informaci o zraniti
    /// </summary>
    /// <param name="pSource"></param>
    /// <returns></returns>
    public DamageInfo CreateDamageInfo(Transform pSource, Transform pWeapon, IDamageable pDamageable)
    {
      // The source records the attacker transform and the weapon transform separately, plus the
      // damageable. Damage, type and force always come from this WeaponInfo.
      return new DamageInfo(damage, type, force, new DamageSource(pSource, pWeapon, pDamageable));
    }

    /// <summary>
    /// Vytvori informaci o zraniti
    /// </summary>
    /// <param name="pSource"></param>
    /// <returns></returns>
    public DamageInfo CreateDamageInfo(Transform pTransform, IDamageable pDamageable)
    {
      // Same values as the overload above, but the source is built from a single transform and the
      // damageable only.
      return new DamageInfo(damage, type, force, new DamageSource(pTransform, pDamageable));
    }
  }

  /// <summary>
  /// Konfigurak zbrani
  /// </summary>
  public static class CConfigWeapons
  {
    /// <summary>
    /// Statistiky zbrani
    /// </summary>
    private static readonly Dictionary<EBlockType, WeaponInfo> weaponDamages = new Dictionary<EBlockType, WeaponInfo>(new EBlockTypeComparer())
    {
        //HAMMER
        {EBlockType.WoodenHammer, new WeaponInfo(3, EWeaponType.Hammer, 0.15f)},
        {EBlockType.StoneHammer, new WeaponInfo(6, EWeaponType.Hammer, 0.2f)},
        {EBlockType.GoldHammer, new WeaponInfo(8, EWeaponType.Hammer, 0.25f)},
        {EBlockType.DiaHammer, new WeaponInfo(12, EWeaponType.Hammer, 0.3f)},
        //PICKAXE
        {EBlockType.WoodenPickaxe, new WeaponInfo(2, EWeaponType.Pickaxe, 0.15f)},
        {EBlockType.StonePickaxe, new WeaponInfo(4, EWeaponType.Pickaxe, 0.2f)},
        {EBlockType.GoldPickaxe, new WeaponInfo(6, EWeaponType.Pickaxe, 0.25f)},
        {EBlockType.DiaPickaxe, new WeaponInfo(10, EWeaponType.Pickaxe, 0.3f)},
        //SHOVEL
        {EBlockType.WoodenShovel, new WeaponInfo(2, EWeaponType.Shovel, 0.15f)},
        {EBlockType.StoneShovel, new WeaponInfo(4, EWeaponType.Shovel, 0.2f)},
        {EBlockType.GoldShovel, new WeaponInfo(6, EWeaponType.Shovel, 0.25f)},
        {EBlockType.DiaShovel, new WeaponInfo(10, EWeaponType.Shovel, 0.3f)},
        //AXE
        {EBlockType.WoodenAxe, new WeaponInfo(2, EWeaponType.Axe, 0.15f)},
        {EBlockType.StoneAxe, new WeaponInfo(4, EWeaponType.Axe, 0.2f)},
        {EBlockType.GoldAxe, new WeaponInfo(6, EWeaponType.Axe, 0.25f)},
        {EBlockType.DiaAxe, new WeaponInfo(10, EWeaponType.Axe, 0.3f)},
        //BOW
        {EBlockType.WoodenBow, new WeaponInfo(2, EWeaponType.Bow, 0.15f)},
        {EBlockType.StoneBow, new WeaponInfo(4, EWeaponType.Bow, 0.2f)},
        {EBlockType.GoldBow, new WeaponInfo(6, EWeaponType.Bow, 0.25f)},
        {EBlockType.DiaBow, new WeaponInfo(10, EWeaponType.Bow, 0.3f)},
        //KNIFE
        {EBlockType.WoodenKnife, new WeaponInfo(3, EWeaponType.Knife, 0.15f)},
        {EBlockType.StoneKnife, new WeaponInfo(5, EWeaponType.Knife, 0.2f)},
        {EBlockType.GoldKnife, new WeaponInfo(10, EWeaponType.Knife, 0.25f)},
        {EBlockType.DiaKnife, new WeaponInfo(12, EWeaponType.Knife, 0.3f)},
        //SPEAR
        {EBlockType.WoodenSpear, new WeaponInfo(4, EWeaponType.Spear, 0.15f)},
        {EBlockType.StoneSpear, new WeaponInfo(6, EWeaponType.Spear, 0.2f)},
        {EBlockType.GoldSpear, new WeaponInfo(12, EWeaponType.Spear, 0.25f)},
        {EBlockType.DiaSpear, new WeaponInfo(16, EWeaponType.Spear, 0.3f)},
        //Sword
        {EBlockType.WoodenSword, new WeaponInfo(4, EWeaponType.Sword, 0.15f)},
        {EBlockType.StoneSword, new WeaponInfo(6, EWeaponType.Sword, 0.2f)},
        {EBlockType.GoldSword, new WeaponInfo(12, EWeaponType.Sword, 0.25f)},
        {EBlockType.DiaSword, new WeaponInfo(16, EWeaponType.Sword, 0.3f)},
        //Arrow
        {EBlockType.StoneArrow, new WeaponInfo(5, EWeaponType.Arrow)},
        {EBlockType.IronArrow, new WeaponInfo(10, EWeaponType.Arrow)},
        {EBlockType.GoldArrow, new WeaponInfo(15, EWeaponType.Arrow)},
        {EBlockType.DiaArrow, new WeaponInfo(25, EWeaponType.Arrow)},
        //Spikes, against who touches them
        {EBlockType.WoodSpikes, new WeaponInfo(2, EWeaponType.Spear)},
        {EBlockType.IronSpikes, new WeaponInfo(4, EWeaponType.Spear)},
        {EBlockType.GoldSpikes, new WeaponInfo(6, EWeaponType.Spear)},
        {EBlockType.DiaSpikes, new WeaponInfo(10, EWeaponType.Spear)},
        //ostatni
        {EBlockType.Last, new WeaponInfo(2, EWeaponType.Hand, 0.15f)},
        {EBlockType.ZombieHand, new WeaponInfo(4, EWeaponType.Hand, 0.2f)},
        {EBlockType.WereWolfHand, new WeaponInfo(6, EWeaponType.Hand, 0.25f)},
        {EBlockType.ZombieGolemHand, new WeaponInfo(10, EWeaponType.Hand, 0.3f)},
    };

    /// <summary>
    /// Defaultni damage pri rukach
    /// </summary>
    public static readonly WeaponInfo C_HAND_WEAPON_INFO = new WeaponInfo(1, EWeaponType.Hand);

    /// <summary>
    /// Vraci informace o zbrani
    /// </summary>
    /// <param name="pWeapon"></param>
    /// <returns></returns>
    public static WeaponInfo GetWeaponInfo(EBlockType pWeapon)
    {
      // On a miss, TryGetValue leaves weaponInfo at its default. An unknown block therefore
      // returns damage 0, force 0 and the zero value of EWeaponType. The missing entry is only
      // logged and nothing is thrown, so callers still receive a usable struct.
      if (!weaponDamages.TryGetValue(pWeapon, out WeaponInfo weaponInfo))
      {
        CDebug.LogError(pWeapon + " neni v CConfigBlocks.weaponDamages");
      }

      return weaponInfo;
    }


    /// <summary>
    /// Zjisti jestli je zbran daneho typu
    /// </summary>
    /// <param name="pWeapon"></param>
    /// <returns></returns>
    public static bool IsWeaponType(EBlockType pWeapon, EWeaponType pWeaponType)
    {
      // Unlike GetWeaponInfo, a block absent from the table is not logged. It never matches any
      // weapon type, not even the zero value that GetWeaponInfo's default result would carry.
      if (weaponDamages.TryGetValue(pWeapon, out WeaponInfo weaponInfo))
      {
        return weaponInfo.type == pWeaponType;
      }

      return false;
    }

    /// <summary>
    /// Vrati typ sipu podle materialu zbrane
    /// </summary>
    /// <param name="pWeaponMaterial"></param>
    /// <returns></returns>
    public static EBlockType GetArrowType(EWeaponMaterial pWeaponMaterial)
    {
      // Only four materials have an arrow block. Example: Gold gives GoldArrow, whose table entry
      // deals 15 damage with zero force. Any other material returns EBlockType.None, meaning no
      // arrow exists for it.
      switch (pWeaponMaterial)
      {
        case EWeaponMaterial.Stone: return EBlockType.StoneArrow;
        case EWeaponMaterial.Iron: return EBlockType.IronArrow;
        case EWeaponMaterial.Gold: return EBlockType.GoldArrow;
        case EWeaponMaterial.Diamond: return EBlockType.DiaArrow;
        default: return EBlockType.None;
      }
    }
  }
}
