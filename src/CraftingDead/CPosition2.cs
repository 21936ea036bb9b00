using System;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Whole-number pair: a column (x, z) of the world on the ground plane, or a cell of the
    /// texture atlas.
    /// </summary>
    [Serializable]
    public struct CPosition2
    {
        public int x;
        public int y;

        public static CPosition2 zero { get { return new CPosition2(0, 0); } }

        public CPosition2(int pX, int pY)
        {
            x = pX;
            y = pY;
        }

        /// <summary>
        /// The block column a point on the ground plane lies in, e.g. (2.4, -0.6) gives (2, -1).
        /// </summary>
        public CPosition2(float pX, float pY)
        {
            x = CPosition3.ToCell(pX);
            y = CPosition3.ToCell(pY);
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }

        /// <summary>
        /// The column's ground position: (x, y) becomes (x, 0, y).
        /// </summary>
        public CPosition3 ToPosition3()
        {
            return new CPosition3(x, 0, y);
        }

        public static CPosition2 operator +(CPosition2 a, CPosition2 b)
        {
            return new CPosition2(a.x + b.x, a.y + b.y);
        }

        public static CPosition2 operator *(CPosition2 a, int pScale)
        {
            return new CPosition2(a.x * pScale, a.y * pScale);
        }

        /// <summary>
        /// Integer division of each component, truncating toward zero.
        /// </summary>
        public static CPosition2 operator /(CPosition2 a, int pDivisor)
        {
            return new CPosition2(a.x / pDivisor, a.y / pDivisor);
        }

        public override bool Equals(object pObj)
        {
            return pObj is CPosition2 other && x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (x * 73856093) ^ (y * 19349663);
            }
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
