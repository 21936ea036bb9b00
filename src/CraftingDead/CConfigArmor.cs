/*
 * Static lookup tables that assign each armor block type a body slot and an integer power value;
 * both tables hold the same seventeen block types.
 */
using UnityEngine;
using CraftingDead;
using System.Collections.Generic;

namespace CraftingDead
{
	public static class CConfigArmor
	{
		/// <summary>
		/// The four body slots an armor piece can fill.
		/// </summary>
		public enum EArmorType
		{
			Helmet,
			Vest,
			Pants,
			Boots
		}

		/// <summary>
		/// Indexing with an unlisted block type throws KeyNotFoundException, so check non-armor
		/// blocks with TryGetValue or ContainsKey first.
		/// </summary>
		public static readonly Dictionary<EBlockType, EArmorType> armorCategory = new Dictionary<EBlockType, EArmorType>() {
			{EBlockType.HELMET, EArmorType.Helmet},
			{EBlockType.DEVILHELM, EArmorType.Helmet},
			{EBlockType.BULLETHELM, EArmorType.Helmet},
			{EBlockType.SHOCKHELM, EArmorType.Helmet},
			{EBlockType.ARMAHELM, EArmorType.Helmet},
			{EBlockType.DEVILVEST, EArmorType.Vest},
			{EBlockType.BULLETVEST, EArmorType.Vest},
			{EBlockType.SHOCKVEST, EArmorType.Vest},
			{EBlockType.ARMAVEST, EArmorType.Vest},
			{EBlockType.DEVILPANTS, EArmorType.Pants},
			{EBlockType.BULLETPANTS, EArmorType.Pants},
			{EBlockType.SHOCKPANTS, EArmorType.Pants},
			{EBlockType.ARMAPANTS, EArmorType.Pants},
			{EBlockType.DEVILBOOTS, EArmorType.Boots},
			{EBlockType.BULLETBOOTS, EArmorType.Boots},
			{EBlockType.SHOCKBOOTS, EArmorType.Boots},
			{EBlockType.ARMABOOTS, EArmorType.Boots},
		};

		/// <summary>
		/// Within each slot, values rise by 5 per set, from 5 for DEVIL pieces to 20 for ARMA
		/// pieces; HELMET also gets 5.
		/// </summary>
		public static readonly Dictionary<EBlockType, int> armorPower = new Dictionary<EBlockType, int>() {
			{EBlockType.HELMET, 5},
			{EBlockType.DEVILHELM, 5},
			{EBlockType.BULLETHELM, 10},
			{EBlockType.SHOCKHELM, 15},
			{EBlockType.ARMAHELM, 20},
			{EBlockType.DEVILVEST, 5},
			{EBlockType.BULLETVEST, 10},
			{EBlockType.SHOCKVEST, 15},
			{EBlockType.ARMAVEST, 20},
			{EBlockType.DEVILPANTS, 5},
			{EBlockType.BULLETPANTS, 10},
			{EBlockType.SHOCKPANTS, 15},
			{EBlockType.ARMAPANTS, 20},
			{EBlockType.DEVILBOOTS, 5},
			{EBlockType.BULLETBOOTS, 10},
			{EBlockType.SHOCKBOOTS, 15},
			{EBlockType.ARMABOOTS, 20},
		};
	}
}
