/*
 * Serializable per-block record. Its constructor copies the block type, direction, texture
 * direction, X and Z rotation, and health into t, f, y, x, z and h, in that order.
 */
using SolvoTix;
using System;

using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public struct SBlockInfo
    {
        public EBlockType t;
        public EDirection f;
        public EDirection y;
        public ERotation x;
        public ERotation z;
        public short h;

        public SBlockInfo(EBlockType pBlockType, EDirection pDirection, EDirection pTextureDir, ERotation pRotationX, ERotation pRotationZ, short pHealth)
        {
            this.t = pBlockType;
            this.f = pDirection;
            this.y = pTextureDir;
            this.x = pRotationX;
            this.z = pRotationZ;
            this.h = pHealth;
        }

        public override string ToString()
        {
            // Lists every field except h.
            return CStringBuilder.Instance.ToString("Type: ", t, ", Block direction: ", f, ", Texture direction: ", y, ", X rotation: ", x, ", Y rotation: ", z);
        }
    }
}
