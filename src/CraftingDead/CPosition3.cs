using System;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Whole-block position; y is vertical. A block is centred on its integer position and fills
    /// half a unit to each side, so a world point belongs to the block it is nearest to.
    /// </summary>
    [Serializable]
    public struct CPosition3
    {
        public int x;
        public int y;
        public int z;

        public static CPosition3 zero { get { return new CPosition3(0, 0, 0); } }
        public static CPosition3 up { get { return new CPosition3(0, 1, 0); } }
        public static CPosition3 down { get { return new CPosition3(0, -1, 0); } }
        public static CPosition3 left { get { return new CPosition3(-1, 0, 0); } }
        public static CPosition3 right { get { return new CPosition3(1, 0, 0); } }
        public static CPosition3 forward { get { return new CPosition3(0, 0, 1); } }
        public static CPosition3 back { get { return new CPosition3(0, 0, -1); } }

        public CPosition3(int pX, int pY, int pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        /// <summary>
        /// The block the point lies in, e.g. (2.4, -0.6, 0.5) gives (2, -1, 1).
        /// </summary>
        public CPosition3(Vector3 pPosition)
        {
            x = ToCell(pPosition.x);
            y = ToCell(pPosition.y);
            z = ToCell(pPosition.z);
        }

        /// <summary>
        /// Index of the block a coordinate lies in; halves go up, so the cell is [n - 0.5, n + 0.5).
        /// </summary>
        internal static int ToCell(float pValue)
        {
            return (int)Math.Floor(pValue + 0.5f);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// The column on the ground plane: (x, z) becomes (x, y).
        /// </summary>
        public CPosition2 ToPosition2()
        {
            return new CPosition2(x, z);
        }

        /// <summary>
        /// This position moved by the given offset.
        /// </summary>
        public CPosition3 Append(int pX, int pY, int pZ)
        {
            return new CPosition3(x + pX, y + pY, z + pZ);
        }

        /// <summary>
        /// The block a world point lies in (see the Vector3 constructor).
        /// </summary>
        public static implicit operator CPosition3(Vector3 pPosition)
        {
            return new CPosition3(pPosition);
        }

        /// <summary>
        /// Rotates a block offset and rounds it back to whole blocks.
        /// </summary>
        public static CPosition3 operator *(Quaternion pRotation, CPosition3 pPosition)
        {
            Vector3 rotated = pRotation * pPosition.ToVector3();
            return new CPosition3((int)Math.Round(rotated.x), (int)Math.Round(rotated.y), (int)Math.Round(rotated.z));
        }

        public static CPosition3 operator +(CPosition3 a, CPosition3 b)
        {
            return new CPosition3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static CPosition3 operator -(CPosition3 a, CPosition3 b)
        {
            return new CPosition3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static CPosition3 operator *(CPosition3 a, int pScale)
        {
            return new CPosition3(a.x * pScale, a.y * pScale, a.z * pScale);
        }

        /// <summary>
        /// Integer division of each component, truncating toward zero.
        /// </summary>
        public static CPosition3 operator /(CPosition3 a, int pDivisor)
        {
            return new CPosition3(a.x / pDivisor, a.y / pDivisor, a.z / pDivisor);
        }

        public static bool operator ==(CPosition3 a, CPosition3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(CPosition3 a, CPosition3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object pObj)
        {
            return pObj is CPosition3 other && this == other;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
            }
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }
}
