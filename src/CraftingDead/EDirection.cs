using System.Collections.Generic;
using UnityEngine;
using SolvoTix;

namespace CraftingDead {
	/// <summary>
	/// Smery pro praci s bloky
	/// </summary>
	public enum EDirection : byte {
		/// <summary>
		/// Opposite directions sit three apart (Right/Left, Up/Down, Front/Back), so adding 3
		/// modulo Count gives the opposite.
		/// </summary>
		Right,
		Up,
		Front,
		Left,
		Down,
		Back,

		/// <summary>
		/// Count must stay last: it equals the number of directions.
		/// </summary>
		Count,
		// Diagonals follow Count, so Count and the opposite rule cover only the six sides.
		LeftFrontDiag,
		LeftBackDiag,
		RightBackDiag,
		RightFrontDiag
	}

	/// <summary>
	/// Comparer typu EDirection
	/// </summary>
	public struct EDirectionComparer : IEqualityComparer<EDirection> {
		public bool Equals (EDirection x, EDirection y) {
			return x == y;
		}

		public int GetHashCode (EDirection obj) {
			return (byte) obj;
		}
	}

}
