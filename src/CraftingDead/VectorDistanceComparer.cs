/*
 * Sorts points by 3D distance from a fixed pivot, farthest first, because Compare orders pY's
 * distance against pX's.
 */
using System.Collections.Generic;
using UnityEngine;
using SolvoTix;

namespace CraftingDead {

	public class VectorDistanceComparer : IComparer<Vector3> {

		private Vector3 pivot;
		
		public VectorDistanceComparer (Vector3 pPivot) {
			pivot = pPivot;
		}

		public int Compare (Vector3 pX,Vector3 pY) {
			var fromHome = CVector3.Distance3D(pX, pivot);
			var toHome = CVector3.Distance3D(pY, pivot);
			return toHome.CompareTo (fromHome);
		}
	}

}
