using System.Collections.Generic;

namespace CraftingDead {
	/// <summary>
	/// Vsechny mozne kombinace kraftu. Obsahuje i Count, BlockTypeCount (pocet bloku v combo) 
	/// a vsecky indexy pro XY. -1 indexy jsou takove, ktere v combe nejsou brany v potaz (napr. Combo1 ma vsude -1 krom [0][0])
	/// <para>Kombinace jsou staticke, nelze pridat zadne dalsi (borci bych to uz jinak udelal)</para>
	/// </summary>
	public enum ECraftingCombo {
		/// <summary>
		/// Starts at 1, so Count equals the number of combos plus one.
		/// </summary>
		Combo1 = 1,
		Combo2,
		Combo3,
		Combo4,
		Combo5,
		Combo6_1,
		Combo6_2,
		Combo6_3,
		Combo7_1,
		Combo7_2,
		Combo7_3,
		Combo7_4,
		Combo8,
		Combo9,

		Count,
		/// <summary>
		/// The values from here on reuse low numbers and overlap the combo members, so they act as
		/// plain constants and must not be switched on alongside combos.
		/// </summary>
		BlockTypeCount = 3,

		/// <summary>
		/// Cell indices of a 3x3 grid in row-major order: row times 3 plus column.
		/// </summary>
		_00 = 0, _01, _02,
		_10,     _11, _12,
		_20,     _21, _22,
	}

	/// <summary>
	/// Comparer typu ECraftingCombo
	/// </summary>
	public struct ECraftingComboComparer : IEqualityComparer<ECraftingCombo> {
		public bool Equals (ECraftingCombo x, ECraftingCombo y) {
			return x == y;
		}

		public int GetHashCode (ECraftingCombo obj) {
			// The underlying int is used directly, so the hash involves no boxing.
			return (int) obj;
		}
	}

}
