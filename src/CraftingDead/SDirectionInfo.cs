using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// How a block is turned: the side its front faces, the side its texture faces, and tilts
    /// around X and Z. Saved with the block (SBlockInfo).
    /// </summary>
    public struct SDirectionInfo
    {
        /// <summary>
        /// Facing Front with no tilt: the block's own orientation, no rotation.
        /// </summary>
        public static readonly SDirectionInfo defaultDirection = new SDirectionInfo(EDirection.Front, EDirection.Front, ERotation.R0, ERotation.R0);

        public EDirection blockDirection;
        public EDirection textureDirection;
        public ERotation blockRotationX;
        public ERotation blockRotationZ;

        public SDirectionInfo(EDirection pBlockDirection, EDirection pTextureDirection, ERotation pRotationX, ERotation pRotationZ)
        {
            blockDirection = pBlockDirection;
            textureDirection = pTextureDirection;
            blockRotationX = pRotationX;
            blockRotationZ = pRotationZ;
        }

        /// <summary>
        /// Block and texture both face pDirection.
        /// </summary>
        public SDirectionInfo(EDirection pDirection, ERotation pRotationX, ERotation pRotationZ)
            : this(pDirection, pDirection, pRotationX, pRotationZ)
        {
        }

        /// <summary>
        /// The block's rotation: tilt around Z, then around X, then turn the front to
        /// blockDirection (Up and Down tip the front up or down, the sides turn it around y).
        /// </summary>
        public Quaternion GetQuaternion()
        {
            float pitch = (int)blockRotationX;
            float yaw = 0f;
            switch (blockDirection)
            {
                case EDirection.Up:
                    pitch -= 90f;
                    break;
                case EDirection.Down:
                    pitch += 90f;
                    break;
                default:
                    yaw = CConfigBlocks.GetAngleFromDirection(blockDirection);
                    break;
            }
            return Quaternion.Euler(pitch, yaw, (int)blockRotationZ);
        }
    }
}
