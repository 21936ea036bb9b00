/*
 * Represents one cell of a chunk's block grid: what occupies it, the shared per-type data, its
 * orientation, an optional model component and a damage handler created on first use. SetBlock and
 * SetEmpty change the occupant. SetBlockData is then called with the chunk's mesh buffer to append
 * the block's geometry, either as cube faces hidden against solid neighbours (CreateGraphicsData)
 * or as vertices copied from a model (ImportDataFromModel), and to ask the chunk for a box
 * collider. Parts of a multi-block object link through CMultipleBlocksData, so children share the
 * parent's texture, empty-space flag and damage handler, and Remove walks the chain of next parts.
 * GetDamage sends hits through the handler and removes the block once it is dead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    public class CBlock : IDamageable
    {
        /// <summary>
        /// The owning chunk and the cell's coordinates inside it are read-only, so a CBlock stays
        /// bound to one cell and only its contents change.
        /// </summary>
        public readonly CChunk chunk;
        public readonly short x;
        public readonly short y;
        public readonly short z;

        /// <summary>
        /// EBlockType.None marks an empty cell; after SetEmpty blockData is null as well, so
        /// members that read blockData must not be reached for empty blocks.
        /// </summary>
        public EBlockType type;
        public CBlockDataBase blockData;
        public SDirectionInfo directions;
        public CGameObjectComponent gameObjectComponent;
        public bool isSpikes { get { return CConfigBlocks.IsBlockSpikes(type); } }
        public bool isDoor { get { return CConfigBlocks.IsBlockDoor(type); } }
        public bool IsDoorOpen { get { return CGameController.Instance.world.IsDoorOpen(globalPosition); } }
        /// <summary>
        /// Set once the chunk has built a box collider for this cell, so a later mesh rebuild does
        /// not add a second one; SetEmpty asks the chunk to remove it.
        /// </summary>
        protected bool hasBoxCollider;

        /// <summary>
        /// Null for ordinary blocks; for a part of a multi-block object it holds the parent block
        /// and the next part in the chain.
        /// </summary>
        protected CMultipleBlocksData multipleBlocks;

        public SBlockInfo blockInfo
        {
            get
            {
                // Builds a fresh snapshot of type, orientation and current health on each read;
                // changing the returned value does not change the block.
                return new SBlockInfo(type, directions.blockDirection, directions.textureDirection, directions.blockRotationX, directions.blockRotationZ, health);
            }
        }

        public WeaponInfo weaponInfo
        {
            get
            {
                return CConfigWeapons.GetWeaponInfo(type);
            }
        }

        public CPosition3 localPosition
        {
            get
            {
                CPosition3 pos;
                pos.x = x;
                pos.y = y;
                pos.z = z;
                return pos;
            }
        }

        public Vector3 localVector
        {
            get
            {
                Vector3 pos;
                pos.x = x;
                pos.y = y;
                pos.z = z;
                return pos;
            }
        }

        public CPosition3 globalPosition
        {
            get
            {
                // The chunk's block-space origin plus the local offset; a chunk at (32,0,16) and
                // local (3,5,7) give (35,5,23).
                CPosition3 pos = chunk.position;
                pos.x += x;
                pos.y += y;
                pos.z += z;

                return pos;
            }
        }

        public Vector3 globalVector
        {
            get
            {
                // Uses the chunk transform's world position rather than chunk.position, so it
                // follows wherever the chunk object sits in the scene.
                Vector3 pos = chunk.transform.position;
                pos.x += x;
                pos.y += y;
                pos.z += z;

                return pos;
            }
        }

        public CBlock parentBlock
        {
            get
            {
                return multipleBlocks == null ? null : multipleBlocks.parentBlock;
            }
        }

        private CDamageHandlerBase damageHandler;
        public CDamageHandlerBase DamageHandler
        {
            get
            {
                // The handler is created on first access with full health, so untouched blocks
                // carry no handler object.
                if (damageHandler == null)
                {
                    AssignDamageHandler(blockData.maxHealth);
                }
                return damageHandler;
            }
        }

        /// <summary>
        /// Without a handler the block has never been damaged below full, so maxHealth is reported
        /// without creating one.
        /// </summary>
        public short health { get { return damageHandler == null ? blockData.maxHealth : damageHandler.Health; } }
        /// <summary>
        /// The type test runs first and short-circuits, so an empty block, whose blockData may be
        /// null, never reaches DamageHandler.
        /// </summary>
        public bool alive { get { return type != EBlockType.None && DamageHandler.Alive; } }
        public bool dead { get { return type == EBlockType.None || DamageHandler.Dead; } }
        public bool empty { get { return type == EBlockType.None; } }
        public bool nonEmpty { get { return type != EBlockType.None; } }

        /// <summary>
        /// A child of a multi-block object answers with the parent's flag; face culling and torch
        /// placement both read this value.
        /// </summary>
        public bool hasEmptySpaces
        {
            get
            {
                if (multipleBlocks != null && multipleBlocks.parentBlock != null)
                {
                    return multipleBlocks.parentBlock.blockData.hasEmptySpaces;
                }
                return blockData.hasEmptySpaces;
            }
        }

        public Texture texture
        {
            get
            {
                // As with hasEmptySpaces, a child part reports the parent's texture so the whole
                // object looks like one item.
                if (multipleBlocks != null && multipleBlocks.parentBlock != null)
                {
                    return multipleBlocks.parentBlock.blockData.texture;
                }
                return blockData.texture;
            }
        }

        public Texture textureIcon
        {
            get
            {
                if (multipleBlocks != null && multipleBlocks.parentBlock != null)
                {
                    return multipleBlocks.parentBlock.blockData.textureIcon;
                }
                return blockData.textureIcon;
            }
        }

        public CBlock(CChunk pChunk, short x, short y, short z)
        {
            chunk = pChunk;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return "Block: " + type + ", local: " + localPosition + ", chunk: " + chunk.position;
        }

        public void SetEmpty()
        {
            // The collider is removed while hasBoxCollider still says one exists; clearing the
            // fields afterwards leaves the cell with no data, model or damage state.
            if (hasBoxCollider)
            {
                chunk.RemoveBoxCollider(localPosition);
                hasBoxCollider = false;
            }
            type = EBlockType.None;
            blockData = null;
            multipleBlocks = null;
            gameObjectComponent = null;
            damageHandler = null;
        }

        public void SetBlock(CBlockDataBase pBlockData, SDirectionInfo pDirections, ESource pSource, short pHealth = 0)
        {
            // Stays 0 for anything that is not a fence, and SetFenceDirection ignores 0.
            int fenceDirection = 0;
            switch (pBlockData.type) {
            case EBlockType.Torch:
                pDirections.textureDirection = EDirection.Front;
                break;
            case EBlockType.Fence01:
                {
                    pDirections.textureDirection = EDirection.Front;
                    // Computed before the directions are stored because the world may adjust
                    // pDirections through the ref argument.
                    fenceDirection = CGameController.Instance.world.ComputeFenceDirection(globalPosition, ref pDirections);
                    break;
                }
            }
            // The directions must be stored before SetBlockInternal and before SetTorchDirection,
            // which edits this field in place.
            directions = pDirections;
            SetBlockInternal(pBlockData);

            switch (pBlockData.type) {
            case EBlockType.Torch:
                if (pSource == ESource.PlayerOrNPC || pSource == ESource.PlayerGod)
                {
                    // Only placement by a player, NPC or god mode leans the torch toward an aimed
                    // wall; other sources keep the rotations passed in.
                    SetTorchDirection();
                }
                // The light is added through the thread manager's main-thread queue, so it takes
                // effect later than SetBlock returns.
                CCraftingDead.Instance.threadManager.InvokeMain(() =>
                {
                    chunk.AddLight(localPosition);
                });
                break;
            case EBlockType.Fence01:
                {
                    // Must follow SetBlockInternal, which would otherwise overwrite the chosen
                    // fence model with the data's default component.
                    SetFenceDirection(fenceDirection);
                    break;
                }
            }

            // With maxHealth 100, pHealth 40 creates a handler at 40; pHealth 0 or 100 leaves no
            // handler, so health reads 100; placeholders never get a partial-health handler.
            if (0 < pHealth && pHealth < blockData.maxHealth && type != EBlockType.Placeholder)
            {
                AssignDamageHandler(pHealth);
            }
            else if (pHealth == -1)
            {
                // -1 makes the block immortal through the shared handler regardless of its damage
                // type.
                damageHandler = CDamageImmortalHandler.sharedInstance;
            }
        }

        public void SetBlock(EBlockType pBlockType)
        {
            // This overload leaves directions untouched and skips torch, fence and health
            // handling.
            SetBlockInternal(CConfigBlocks.GetBlockData(pBlockType));
        }

        private void SetBlockInternal(CBlockDataBase pBlockData)
        {
            type = pBlockData.type;
            blockData = pBlockData;
            // Clearing the handler and multi-block link drops damage and parent state from the
            // previous occupant.
            damageHandler = null;
            multipleBlocks = null;

            // Model-based blocks take the component held by their data; SetFenceDirection may
            // replace it afterwards.
            if (pBlockData is CObjectBlockData)
            {
                gameObjectComponent = ((CObjectBlockData)pBlockData).gameObjectComponent;
            }
        }

        private void SetTorchDirection()
        {
            CPosition3 pos = globalPosition;
            CPosition3 aimedPos = CGameController.Instance.handPicker.AimedBlockPos;
            // Neighbours are tested in the order back, right, forward, left; the first one that is
            // a solid cube (no model, no empty spaces) and is also the aimed block sets the tilt
            // and ends the search.
            directions.blockDirection = EDirection.Front;

            CBlock block = CGameController.Instance.world.GetBlock(pos + CPosition3.back, true);
            if (block != null && block.gameObjectComponent == null && !block.hasEmptySpaces && aimedPos == pos + CPosition3.back)
            {
                directions.blockRotationX = ERotation.R45;
                return;
            }
            block = CGameController.Instance.world.GetBlock(pos + CPosition3.right, true);
            if (block != null && block.gameObjectComponent == null && !block.hasEmptySpaces && aimedPos == pos + CPosition3.right)
            {
                directions.blockRotationZ = ERotation.R45;
                return;
            }
            block = CGameController.Instance.world.GetBlock(pos + CPosition3.forward, true);
            if (block != null && block.gameObjectComponent == null && !block.hasEmptySpaces && aimedPos == pos + CPosition3.forward)
            {
                directions.blockRotationX = ERotation.R315;
                return;
            }
            block = CGameController.Instance.world.GetBlock(pos + CPosition3.left, true);
            if (block != null && block.gameObjectComponent == null && !block.hasEmptySpaces && aimedPos == pos + CPosition3.left)
            {
                directions.blockRotationZ = ERotation.R315;
                return;
            }
        }

        private void SetFenceDirection(int pDirection)
        {
            // Values 1 to 5 pick one of the fence data's connection models; any other value keeps
            // the component set by SetBlockInternal.
            switch (pDirection)
            {
                case 1:
                {
                    gameObjectComponent = ((CObjectFenceData)blockData).OneSide;
                    break;
                }
                case 2:
                {
                    gameObjectComponent = ((CObjectFenceData)blockData).TwoSide;
                    break;
                }
                case 3:
                {
                    gameObjectComponent = ((CObjectFenceData)blockData).ThreeSide;
                    break;
                }
                case 4:
                {
                    gameObjectComponent = ((CObjectFenceData)blockData).FourSide;
                    break;
                }
                case 5:
                {
                    gameObjectComponent = ((CObjectFenceData)blockData).TwoSide90;
                    break;
                }
            }
        }

        public void SetMultiObject(CBlock pParent, CBlock pNext)
        {
            // Called on each part; a part with a null next is the end of the chain that Remove
            // follows.
            multipleBlocks = new CMultipleBlocksData(pParent, pNext);
        }

        private void AssignDamageHandler(short pHealth)
        {
            // A child part shares the parent's handler object, so damage to any part lowers one
            // common health value; pHealth is then ignored.
            if (multipleBlocks != null && multipleBlocks.parentBlock != null)
            {
                damageHandler = multipleBlocks.parentBlock.DamageHandler;
                return;
            }

            // The configured damage type picks the handler; types without a listed case fall back
            // to the soft handler.
            switch (CConfigBlocks.GetDamageType(type))
            {
            case EDamageType.DamageWood:
                {
                    damageHandler = new CDamageWoodHandler(pHealth, blockData.maxHealth);
                    break;
                }
            case EDamageType.DamageHard:
                {
                    damageHandler = new CDamageHardHandler(pHealth, blockData.maxHealth);
                    break;
                }
            case EDamageType.DamageNone:
                {
                    damageHandler = CDamageImmortalHandler.sharedInstance;
                    break;
                }
            default:
                {
                    damageHandler = new CDamageSoftHandler(pHealth, blockData.maxHealth);
                    break;
                }
            }
        }

        public bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false)
        {
            EDamageType damageType = CConfigBlocks.GetDamageType(this.type);
            // The hit sound plays before the damage is applied, including on the hit that kills
            // the block.
            CGameController.Instance.playerManager.audioHandle.PlaySound(damageType.ConvertDamageTypeToSound(), false);

            if (pInstantKill)
            {
                DamageHandler.Die();
            }
            else
            {
                DamageHandler.Damage(pDamageInfo);
            }
            // The chunk is marked to be saved after every hit, so partial damage persists too.
            chunk.SaveNext();

            // A dead block is removed as a player or NPC action and the method reports true;
            // otherwise it returns false.
            if (DamageHandler.Dead)
            {
                Remove(ESource.PlayerOrNPC);
                return true;
            }
            return false;
        }

        public void Remove(ESource pSource)
        {
            // Later parts are removed first, recursively, before this block's own cell is cleared
            // from the chunk.
            if (multipleBlocks != null && multipleBlocks.nextBlock != null)
            {
                multipleBlocks.nextBlock.Remove(pSource);
            }
            chunk.RemoveBlock(localPosition, pSource);
        }

        public void SetBlockData(CMeshData pMeshData)
        {
            // A child part of a multi-block object adds no geometry of its own; it only gets a
            // trigger box collider when the parent's data asks for one.
            if (parentBlock != null)
            {
                if (parentBlock.blockData.hasBoxCollider && !hasBoxCollider)
                {
                    CreateBoxCollider(true);
                }
            }
            else if (blockData is CObjectBlockData)
            {
                // Weapons keep their own game object, moved under the chunk at this cell's local
                // position, instead of being merged into the chunk mesh.
                if (blockData.category == EBlockCategory.Weapon)
                {
                    gameObjectComponent.gameObject.layer = chunk.gameObject.layer;
                    gameObjectComponent.transform.SetParent(chunk.transform, false);
                    gameObjectComponent.transform.localPosition = localVector;
                }
                else
                {
                    // Other model blocks are baked into the chunk mesh; the box collider becomes a
                    // trigger only when a mesh collider already handles solid contact.
                    ImportDataFromModel(pMeshData, blockData.hasMeshCollider);
                    if (blockData.hasBoxCollider && !hasBoxCollider)
                    {
                        CreateBoxCollider(blockData.hasMeshCollider);
                    }
                }
            }
            else
            {
                // Plain cube blocks always get a trigger box collider when their data asks for
                // one.
                CreateGraphicsData(pMeshData);
                if (blockData.hasBoxCollider && !hasBoxCollider)
                {
                    CreateBoxCollider(true);
                }
            }
        }

        private void CreateBoxCollider(bool pHasTrigger)
        {
            chunk.CreateBoxCollider(x, y, z, pHasTrigger);
            hasBoxCollider = true;
        }

        private CBlock GetBlockWithRotation(CPosition3 pos, ref CQuatertion pRotation)
        {
            // The unit offset is rotated by the block's orientation first, so "up" means the
            // block's own up when it is turned.
            if (pRotation.haveValue)
            {
                pos = pRotation.quaternion * pos;
            }

            pos.x += x;
            pos.y += y;
            pos.z += z;

            // Neighbour offsets are one step on a single axis, so at most one coordinate can leave
            // the chunk and it lands exactly on -1 or blockAxisSize; that coordinate wraps to the
            // matching edge of the neighbouring chunk.
            if (pos.x >= 0 && pos.x < CChunk.blockAxisSize
                && pos.y >= 0 && pos.y < CChunk.blockAxisSize
                && pos.z >= 0 && pos.z < CChunk.blockAxisSize)
            {
                return chunk.blocks[pos.x][pos.y][pos.z];
            }

            if (pos.x == CChunk.blockAxisSize && chunk.neighbours.hasRight)
            {
                pos.x = 0;
                return chunk.neighbours.right.blocks[pos.x][pos.y][pos.z];
            }
            if (pos.x == -1 && chunk.neighbours.hasLeft)
            {
                pos.x = CChunk.blockAxisSize - 1;
                return chunk.neighbours.left.blocks[pos.x][pos.y][pos.z];
            }
            if (pos.y == CChunk.blockAxisSize && chunk.neighbours.hasUp)
            {
                pos.y = 0;
                return chunk.neighbours.up.blocks[pos.x][pos.y][pos.z];
            }
            if (pos.y == -1 && chunk.neighbours.hasDown)
            {
                pos.y = CChunk.blockAxisSize - 1;
                return chunk.neighbours.down.blocks[pos.x][pos.y][pos.z];
            }
            if (pos.z == CChunk.blockAxisSize && chunk.neighbours.hasForward)
            {
                pos.z = 0;
                return chunk.neighbours.forward.blocks[pos.x][pos.y][pos.z];
            }
            if (pos.z == -1 && chunk.neighbours.hasBack)
            {
                pos.z = CChunk.blockAxisSize - 1;
                return chunk.neighbours.back.blocks[pos.x][pos.y][pos.z];
            }

            // Returns null when the cell lies outside this chunk and the neighbouring chunk is
            // absent; callers treat that as an open side.
            return null;
        }

        private void CreateGraphicsData(CMeshData pMeshData)
        {
            bool hasMeshCollider = blockData.hasMeshCollider;
            bool empty = hasEmptySpaces;
            bool isNotWater = type != EBlockType.Water01;
            CBlock otherBlock;
            Vector3 pos = new Vector3();
            pos.x = x;
            pos.y = y;
            pos.z = z;
            // -1 marks light as not yet computed; it is computed at most once, at the first face
            // that is emitted, and reused for the rest.
            float light = -1;
            // A rotation is only used for solid blocks that are turned or tilted; blocks with
            // empty spaces and default-oriented blocks skip the quaternion work.
            CQuatertion rotation;
            // quatertion
            if (!empty && (directions.blockDirection != EDirection.Front || directions.blockRotationX != ERotation.R0 || directions.blockRotationZ != ERotation.R0))
            {
                rotation.haveValue = true;
                rotation.quaternion = directions.GetQuaternion();
            }
            else
            {
                rotation.haveValue = false;
                rotation.quaternion = CUtility.QuaternionIdentity;
            }

            // A face is emitted when this block has empty spaces or the neighbour is missing,
            // empty, has empty spaces, or is water while this block is not; water beside water
            // therefore hides the shared face, while stone beside water shows it.
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = 0, y = 1, z = 0 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Up;
                // When collider and visual geometry match, one call emits both; otherwise the
                // visual face is built without collider data and a separate collider face is
                // added.
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataUp(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataUp(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataUpCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = 0, y = -1, z = 0 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Down;
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataDown(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataDown(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataDownCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = 0, y = 0, z = -1 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Front;
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataNorth(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataNorth(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataNorthCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = 0, y = 0, z = 1 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Back;
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataSouth(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataSouth(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataSouthCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = 1, y = 0, z = 0 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Right;
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataEast(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataEast(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataEastCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            if (empty || (otherBlock = GetBlockWithRotation(new CPosition3() { x = -1, y = 0, z = 0 }, ref rotation)) == null || otherBlock.type == EBlockType.None || otherBlock.hasEmptySpaces || (isNotWater && otherBlock.type == EBlockType.Water01))
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                directions.textureDirection = EDirection.Left;
                if (blockData.hasSameColliderGeometry)
                {
                    blockData.FaceDataWest(pos, pMeshData, ref directions, hasMeshCollider, light);
                }
                else
                {
                    blockData.FaceDataWest(pos, pMeshData, ref directions, false, light);
                    blockData.FaceDataWestCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            // Blocks with empty spaces also get four diagonal faces; their six side faces were all
            // emitted above because the empty flag bypasses culling.
            if (empty)
            {
                if (light < 0)
                {
                    light = CUtility.ComputeLight(pos, pMeshData.currentChunk, pMeshData.nearLights);
                }
                blockData.FaceDataLeftFrontDiagonal(pos, pMeshData, ref directions, hasMeshCollider, light);
                blockData.FaceDataLeftBackDiagonal(pos, pMeshData, ref directions, hasMeshCollider, light);
                blockData.FaceDataRightFrontDiagonal(pos, pMeshData, ref directions, hasMeshCollider, light);
                blockData.FaceDataRightBackDiagonal(pos, pMeshData, ref directions, hasMeshCollider, light);
            }
        }

        private void ImportDataFromModel(CMeshData pMeshData, bool pHasMeshCollider)
        {
            // Each submesh of the model is appended separately, with its own position offset and
            // UV offset.
            int numOfMeshes = gameObjectComponent.NumOfMeshes;
            for (int i = 0; i < numOfMeshes; i++)
            {
                Mesh mesh = gameObjectComponent.GetSharedMesh(i);
                Vector3 rotation;
                rotation.x = 0;
                // The model is spun around Y by the texture direction before the block orientation
                // in CUtility.Rotate is applied.
                rotation.y = CUtility.ConvertDirectionIntoFloat(directions.textureDirection);
                rotation.z = 0;
                Vector3[] vertices = mesh.vertices;
                int numOfVertices = vertices.Length;
                int[] triangles = mesh.triangles;
                List<int> meshTriangles = pMeshData.triangles;
                // Buffer sizes are captured before any vertex is added; they are the base that
                // this submesh's triangle indices are shifted by.
                int verticesCount = pMeshData.vertices.Count;
                int colVerticesCount = pMeshData.colVertices.Count;
                int numOfTriangles = triangles.Length;
                bool isDoorOpen = false;
                switch (type)
                {
                    case EBlockType.DoorIron:
                    case EBlockType.DoorWood:
                    case EBlockType.DoorGold:
                    case EBlockType.DoorDia:
                    {
                        isDoorOpen = IsDoorOpen;
                        break;
                    }
                }

                // compute model offset
                Vector3 meshOffset = gameObjectComponent.GetPosOffset(i);
                meshOffset = ComputeOffset(meshOffset, directions.textureDirection);
                // When the block faces Right and the texture faces Right or Left, the
                // block-direction offset is computed with its Z sign flipped.
                bool bedCond = directions.blockDirection == EDirection.Right && (directions.textureDirection == EDirection.Right || directions.textureDirection == EDirection.Left);
                Vector3 pos = localVector + (ComputeOffset(meshOffset, directions.blockDirection, bedCond ? -1 : 1));

                for (int j = 0; j < numOfVertices; j++)
                {
                    Vector3 vertice = vertices[j];
                    switch (type)
                    {
                        case EBlockType.Torch:
                            {
                                // A leaning torch is shifted a quarter unit on X or Z, in the
                                // sense that matches its R45 or R315 tilt.
                                if (directions.blockRotationZ == ERotation.R45)
                                {
                                    vertice.x += .25f;
                                }
                                else if (directions.blockRotationZ == ERotation.R315)
                                {
                                    vertice.x -= .25f;
                                }

                                if (directions.blockRotationX == ERotation.R45)
                                {
                                    vertice.z -= .25f;
                                }
                                else if (directions.blockRotationX == ERotation.R315)
                                {
                                    vertice.z += .25f;
                                }
                            }
                            break;
                        case EBlockType.DoorIron:
                        case EBlockType.DoorWood:
                        case EBlockType.DoorGold:
                        case EBlockType.DoorDia:
                            {
                                CGameObjectDoor doorComponent = (CGameObjectDoor)gameObjectComponent;
                                if (doorComponent != null && isDoorOpen)
                                {
                                    // An open door's vertices are turned around the door's pivot,
                                    // starting from the untouched mesh vertex, before the common
                                    // rotation below.
                                    vertice = CUtility.RotateVectorAroundPivot(vertices[j], doorComponent.pivot, CUtility.Rotate(CUtility.rotateYPlus90, ref directions));
                                }
                                break;
                            }
                    }
                    // Every vertex is rotated the same way, then moved to the block's place in the
                    // chunk; mesh-collider blocks copy it into the collider vertices too.
                    vertice = CUtility.Rotate((Quaternion.Euler(rotation) * vertice), ref directions);
                    vertice.x += pos.x;
                    vertice.y += pos.y;
                    vertice.z += pos.z;
                    pMeshData.vertices.Add(vertice);
                    if (pHasMeshCollider)
                    {
                        pMeshData.colVertices.Add(vertice);
                    }
                }

                for (int j = 0; j < numOfTriangles; j++)
                {
                    int triangle = triangles[j];
                    // Indices are shifted past the vertices already in the buffer; with 120
                    // existing vertices, model index 3 becomes 123.
                    meshTriangles.Add(triangle + verticesCount);
                    if (pHasMeshCollider)
                    {
                        pMeshData.colTriangles.Add(triangle + colVerticesCount);
                    }
                }

                // Torches are drawn at full light 1.0; other models take the light computed at the
                // cell.
                float light = type == EBlockType.Torch ? 1.0f : CUtility.ComputeLight(localVector, pMeshData.currentChunk, pMeshData.nearLights);
                pMeshData.AddUVs(mesh.uv, ((CObjectBlockData)blockData).GetUVOffset(i), false, light);
            }
        }

        private Vector3 ComputeOffset(Vector3 pOffset, EDirection pDirection, int pInverseZ = 1)
        {
            // Rotates the offset in the XZ plane for the direction. Offset (1,0,2) gives (-2,0,1)
            // for Left, (2,0,1) for Right, (-1,0,-2) for Back, and is unchanged for any other
            // direction; pInverseZ -1 negates X and Z only for Left and Right.
            switch (pDirection)
            {
                case EDirection.Left:
                {
                    return new Vector3() { x = - pOffset.z * pInverseZ, y = pOffset.y, z = pOffset.x * pInverseZ };
                }
                case EDirection.Right:
                {
                    return new Vector3() { x = pOffset.z * pInverseZ, y = pOffset.y, z = pOffset.x * pInverseZ };
                }
                case EDirection.Back:
                {
                    return new Vector3() { x = -pOffset.x, y = pOffset.y, z = -pOffset.z };
                }
            }
            return pOffset;
        }

        /// <summary>
        /// Pairs a quaternion with a flag so neighbour lookups can skip multiplication when no
        /// rotation applies.
        /// </summary>
        struct CQuatertion
        {
            public bool haveValue;
            public Quaternion quaternion;
        }
    }
}
