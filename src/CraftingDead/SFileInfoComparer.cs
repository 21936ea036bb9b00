using System;
using System.Collections.Generic;

namespace CraftingDead {

	/// <summary>
	/// Comparer pro veci v Storage, pouziva se v menu Load/Save
	/// </summary>
	public struct SFileInfoComparer : IComparer<CStorage.SFileInfo> {
		public int Compare (CStorage.SFileInfo x, CStorage.SFileInfo y) {
			// Entries with the same isSave flag are sorted newest first. Saves always come before
			// other entries.
			if (x.isSave && y.isSave || !x.isSave && !y.isSave) 
				return y.lastModified.CompareTo(x.lastModified);
			if (x.isSave) return -1;
			return 1;
		}
	}

}
