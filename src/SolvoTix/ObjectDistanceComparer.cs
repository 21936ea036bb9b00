using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Orders hits by how far their hit point lies from a fixed point, nearest first.
    /// </summary>
    public class ObjectDistanceComparer : IComparer<RaycastHit>
    {
        private readonly Vector3 origin;

        public ObjectDistanceComparer(Vector3 pOrigin)
        {
            origin = pOrigin;
        }

        public int Compare(RaycastHit x, RaycastHit y)
        {
            return SquaredDistance(x.point).CompareTo(SquaredDistance(y.point));
        }

        private float SquaredDistance(Vector3 pPoint)
        {
            float dx = pPoint.x - origin.x;
            float dy = pPoint.y - origin.y;
            float dz = pPoint.z - origin.z;
            return dx * dx + dy * dy + dz * dz;
        }
    }
}
