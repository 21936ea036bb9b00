/*
 * Draws the block the player holds and animates the hand when it is used. SetBlock decides how a
 * held block appears: plain blocks are built as faces into meshData by UpdateMesh and passed to
 * SetMesh, while object blocks are copied as a child GameObject that UpdateMesh only rotates. Use
 * animations move the chunk out from orig and back with LeanTween, and re-enable the hand picker's
 * damage and build on return.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    public class CInHandChunk : CChunk
    {
        [SerializeField, Tooltip("Povinne.")]
        private CHandPicker handPicker;

        [SerializeField, Tooltip("Povinne.")]
        private GameObject torchLightGO;

        /// <summary>
        /// Duration of each leg of the use animation when building, so the default push-and-return
        /// takes 0.1 s; attacking uses attackUseSpeed, 0.4 s round trip by default.
        /// </summary>
        [SerializeField, Tooltip("Rychlosti staveni s blokem v ruce")]
        private float buildUseSpeed = 0.05f;

        [SerializeField, Tooltip("Rychlosti boreni s blokem v ruce")]
        private float attackUseSpeed = 0.2f;

        private CBlockDataBase blockData;
        private GameObject blockGameObject;

        /// <summary>
        /// Rest local position, captured once in Awake; every tween starts from or returns to it.
        /// </summary>
        private Vector3 orig;

        private CMeshData meshData;

        /// <summary>
        /// Current tween for each axis, replaced by the return leg when the outward leg ends, so a
        /// cancel stops whichever leg is running.
        /// </summary>
        private LTDescr moveX, moveY, moveZ;

        /// <summary>
        /// Cleared once a movement starts and set again when any axis's return leg ends, so with
        /// several axes moving, the first to return reopens it.
        /// </summary>
        private bool canAnimate = true;

        private void Awake()
        {
            CAssert.AutoCheck(this);

            CreateMeshes();
            meshData = new CMeshData();
            orig = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }

        public void AnimateUsingObject(bool pIsAttacking)
        {
            // Cancelling all three axes lets a new use restart the motion instead of stacking on a
            // running tween.
            if (moveX != null) {
                moveX.cancel ();
            }
            if(moveY != null){
                moveY.cancel ();
            }
            if(moveZ != null){
                moveZ.cancel ();
            }
            AnimateUsingObject(gameObject, pIsAttacking ? attackUseSpeed : buildUseSpeed);
        }

        private void AnimateUsingObject(GameObject pGameObject, float pTime)
        {
            canAnimate = true;
            pGameObject.transform.localPosition = orig;
            // Position was just reset to orig, so the z offset is always 0.3: the hand pushes 0.3
            // forward on z and comes back.
            AnimateMovingObject(pGameObject, new Vector3(0.0f, 0.0f, orig.z - pGameObject.transform.localPosition.z + 0.3f), pTime, true);
        }

        public void AnimateMovingObject(Vector3 pVec,float time)
        {
            AnimateMovingObject(gameObject, pVec, time);
        }

        private void AnimateMovingObject(GameObject pGameObject, Vector3 pVec, float pTime, bool isUsingAnim = false)
        {
            // Requests made while a movement runs are dropped, not queued; AnimateUsingObject gets
            // past this by forcing the flag true first.
            if (canAnimate) {
                if (pVec.x != 0) {
                    moveX = LeanTween.moveLocalX(pGameObject, orig.x + pVec.x, pTime).setOnComplete (() => {
                        moveX = LeanTween.moveLocalX (pGameObject, orig.x, pTime).setOnComplete (() => {
                            handPicker.EnableDamage();
                            handPicker.EnableBuild();
                            canAnimate = true;
                        });
                    });
                }
                if(pVec.y != 0){
                    moveY = 	LeanTween.moveLocalY (pGameObject,orig.y+pVec.y, pTime).setOnComplete (() => {
                        moveY =  	LeanTween.moveLocalY (pGameObject, orig.y, pTime).setOnComplete (() => {
                            handPicker.EnableDamage();
                            handPicker.EnableBuild();
                            canAnimate = true;
                        });
                    });
                }
                if(pVec.z != 0){
                    moveZ = LeanTween.moveLocalZ (pGameObject, orig.z+pVec.z, pTime).setOnComplete (() => {
                        moveZ = 	LeanTween.moveLocalZ (pGameObject, orig.z, pTime).setOnComplete (() => {
                            handPicker.EnableDamage();
                            handPicker.EnableBuild();
                            canAnimate = true;
                        });
                    });
                }
                // Set after the tweens start, so the completion callbacks, which run later, turn
                // it back on.
                canAnimate = false;
            }
        }

        public void SetBlock(CBlockDataBase pData)
        {
            if (blockGameObject) Destroy(blockGameObject);
            CObjectBlockData objectData = pData as CObjectBlockData;
            if (objectData != null)
            {
                // Weapon objects are not shown here: both blockData and blockGameObject end up
                // null.
                if (objectData.category != EBlockCategory.Weapon)
                {
                    blockData = objectData;
                    blockGameObject = Instantiate(objectData.gameObject);
                    // The layer is copied to the root and its direct children only; deeper
                    // descendants keep the prefab's layer.
                    blockGameObject.layer = gameObject.layer;

                    foreach (Transform child in blockGameObject.transform)
                    {
                        child.gameObject.layer = gameObject.layer;
                    }

                    // Parented keeping its local values, then placed at (0, 1, 0), the same center
                    // UpdateMesh uses for plain blocks.
                    blockGameObject.transform.SetParent(transform, false);
                    blockGameObject.transform.localPosition = new Vector3(0, 1, 0);

                    CGameObjectComponent gameObjectComponent = blockGameObject.GetComponent<CGameObjectComponent>();
                    // Each of the component's meshes is given the UV offset that objectData
                    // returns for its index.
                    for (int index = 0, count = gameObjectComponent.NumOfMeshes; index < count; ++index)
                    {
                        Vector2[] uvs = gameObjectComponent.GetMesh(index).uv;
                        for (int i = 0, lenght = uvs.Length; i < lenght; ++i)
                        {
                            uvs[i] += objectData.GetUVOffset(index);
                        }
                        gameObjectComponent.SetMeshUV(index, objectData.GetUVOffset(index));
                    }
                }
                else
                {
                    blockData = null;
                    blockGameObject = null;
                }
            }
            else
            {
                // Plain block data, including null, is kept for UpdateMesh to draw as faces,
                // without a GameObject.
                blockData = pData;
                blockGameObject = null;
            }

            if (pData != null)
            {
                // The torch light follows the new type, so switching away from a torch turns it
                // off.
                torchLightGO.SetActive(pData.type == EBlockType.Torch);
            }
            else
            {
                blockData = null;
                blockGameObject = null;
                torchLightGO.SetActive(false);
            }

            UpdateMesh();
        }

        /// <summary>
        /// The hand holds nothing after: a held object is destroyed, and a torch's light goes out.
        /// </summary>
        public void RemoveBlock()
        {
            if (blockGameObject)
            {
                Destroy(blockGameObject);
            }
            blockData = null;
            torchLightGO.SetActive(false);

            UpdateMesh();
        }

        public override void UpdateMesh()
        {
            // meshData is reused, so it is cleared before every rebuild; object blocks leave it
            // empty and are shown only by their GameObject.
            meshData.Clear();
            if (blockData != null)
            {
                CPlayerManager playerManager = CSingleton<CGameController>.Instance.playerManager;
                if (!(blockData is CObjectBlockData))
                {
                    // Faces follow the player's current facing and rotations, so the held block
                    // turns with the player each time UpdateMesh is called.
                    SDirectionInfo dirInfo = new SDirectionInfo(playerManager.frontSide, playerManager.rotationX, playerManager.rotationZ);
                    Vector3 vecCenter = new Vector3(0, 1, 0);
                    blockData.FaceDataUp(vecCenter, meshData, ref dirInfo, false);
                    blockData.FaceDataDown(vecCenter, meshData, ref dirInfo, false);
                    blockData.FaceDataNorth(vecCenter, meshData, ref dirInfo, false);
                    blockData.FaceDataSouth(vecCenter, meshData, ref dirInfo, false);
                    blockData.FaceDataEast(vecCenter, meshData, ref dirInfo, false);
                    blockData.FaceDataWest(vecCenter, meshData, ref dirInfo, false);
                    // Blocks with empty spaces add four diagonal faces to the six box faces.
                    if (blockData.hasEmptySpaces)
                    {
                        blockData.FaceDataLeftBackDiagonal(vecCenter, meshData, ref dirInfo, false);
                        blockData.FaceDataLeftFrontDiagonal(vecCenter, meshData, ref dirInfo, false);
                        blockData.FaceDataRightBackDiagonal(vecCenter, meshData, ref dirInfo, false);
                        blockData.FaceDataRightFrontDiagonal(vecCenter, meshData, ref dirInfo, false);
                    }
                }
                else if (blockData.category != EBlockCategory.Weapon)
                {
                    // Only the yaw follows the player's front side; the current x rotation is kept
                    // and z is zeroed.
                    blockGameObject.transform.localEulerAngles = new Vector3(blockGameObject.transform.localEulerAngles.x, CConfigBlocks.GetAngleFromDirection(playerManager.frontSide), 0);
                }
                else
                {
                    blockGameObject.transform.localEulerAngles = new Vector3(blockGameObject.transform.localEulerAngles.x, 90, 0);
                }
            }
            SetMesh(meshData, false);
        }
    }
}
