using System;

namespace CraftingDead {

	/// <summary>
	/// 64bit struktura, kde se lze tovat s jencotlivymi bity
	/// </summary>
	public struct CBitField64 {

		/// <summary>
		/// Uloziste bitu
		/// </summary>
		private ulong value;

		/// <summary>
		/// Vraci index nejvyssiho true bitu
		/// </summary>
		public int GetHighestIndex () {
			// Empty field returns -1, the same value as when no bit is found.
			if (value == 0) return -1;
			for (var i = 63; i >= 0; i--) {
				if (GetBitInternal(i)) return i;
			}
			return -1;
		}

		/// <summary>
		/// Ziska hodnotu daneho bitu
		/// </summary>
		public bool GetBit (int pIndex) {
			if (pIndex < 0 || pIndex > 63) throw new ArgumentOutOfRangeException("pIndex");
			return GetBitInternal(pIndex);
		}

		private bool GetBitInternal (int pIndex) {
			// Bit 63 is the sign bit of the long cast, but the non-zero test still reports it
			// correctly.
			return ((long)value & (1L << pIndex)) != 0;
		}

		public CBitField64 SetBit (int pIndex, bool pValue) {
			if (pIndex < 0 || pIndex > 63) throw new ArgumentOutOfRangeException("pIndex");
			if (pValue) value |= (ulong)1 << pIndex;
			else value &= ~((ulong)1 << pIndex);
			// Returns a copy because this is a struct. Callers must use the returned value when
			// the original is a readonly or temporary value.
			return this;
		}
		
		public static implicit operator CBitField64 (int pValue) {
			// A negative int sign-extends, so -1 sets all 64 bits.
			return new CBitField64 { value = (ulong) pValue };
		}
		
		public static implicit operator CBitField64 (ulong pValue) {
			return new CBitField64 { value = pValue };
		}
		
		public static implicit operator ulong (CBitField64 pField) {
			return pField.value;
		}

		public override string ToString () {
			return Convert.ToString((long) value, 2) + " (" + value + ")";
		}
	}
}
