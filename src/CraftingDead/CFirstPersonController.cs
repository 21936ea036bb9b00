using SolvoTix;
using SolvoTix.Mobile;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Moves the player: walks by the movement axes (the on-screen joystick or the keys), climbs
    /// single blocks and falls onto the ground. It collides with the world's blocks cell by cell
    /// (CPlayerManager.HasSpace). It also keeps the touch the player aims and acts with.
    /// </summary>
    public class CFirstPersonController : CMonoBehaviour
    {
        [SerializeField, Tooltip("Rychlost chuze v blocich za sekundu")]
        private float walkSpeed = 4f;

        [SerializeField, Tooltip("Gravitacni zrychleni v blocich za sekundu na druhou")]
        private float gravity = 20f;

        [SerializeField, Tooltip("Nejvyssi rychlost padu v blocich za sekundu")]
        private float maxFallSpeed = 40f;

        [SerializeField, Tooltip("Polomer tela hrace")]
        private float bodyRadius = 0.3f;

        private CPlayerManager playerManager;
        private float fallSpeed;

        public CTouchController touchController { get; } = new CTouchController();

        /// <summary>
        /// The player stands on something.
        /// </summary>
        public bool isGrounded { get; private set; }

        private void Awake()
        {
            playerManager = CSingleton<CGameController>.Instance.playerManager;
        }

        private void Update()
        {
            touchController.Update();
            if (CSingleton<CGameController>.Instance.paused)
            {
                return;
            }
            Walk(Time.deltaTime);
            Fall(Time.deltaTime);
        }

        private void Walk(float pDeltaTime)
        {
            Vector3 direction = transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical");
            direction.y = 0f;
            if (direction.sqrMagnitude > 1f)
            {
                direction.Normalize();
            }
            Vector3 step = direction * (walkSpeed * pDeltaTime);
            // Each axis on its own, so the player slides along a wall.
            TryStep(new Vector3(step.x, 0f, 0f));
            TryStep(new Vector3(0f, 0f, step.z));
        }

        /// <summary>
        /// Moves by pStep if the body's front edge has room there. A single block in the way is
        /// climbed from the ground, as the touch game has no jump.
        /// </summary>
        private void TryStep(Vector3 pStep)
        {
            float length = pStep.magnitude;
            if (length <= 0f)
            {
                return;
            }
            Vector3 feet = playerManager.bottomPosition;
            CPosition3 cell = GetCell(feet + pStep + pStep * (bodyRadius / length));
            if (playerManager.HasSpace(cell))
            {
                transform.position += pStep;
            }
            else if (isGrounded && playerManager.HasSpace(cell + CPosition3.up) && playerManager.HasSpace(GetCell(feet) + CPosition3.up))
            {
                // Onto the top of the block in the way.
                transform.position += pStep + Vector3.up * (cell.y + 0.5f - feet.y);
            }
        }

        /// <summary>
        /// Falls with gravity, cell by cell, until the cell under the feet leaves no room.
        /// </summary>
        private void Fall(float pDeltaTime)
        {
            fallSpeed = Mathf.Min(fallSpeed + gravity * pDeltaTime, maxFallSpeed);
            float remaining = fallSpeed * pDeltaTime;
            Vector3 feet = playerManager.bottomPosition;
            float startY = feet.y;
            CPosition3 cell = GetCell(feet);
            isGrounded = false;
            while (true)
            {
                // The bottom of the cell the feet are in.
                float floor = cell.y - 0.5f;
                float gap = feet.y - floor;
                if (remaining < gap)
                {
                    feet.y -= remaining;
                    break;
                }
                feet.y = floor;
                remaining -= gap;
                CPosition3 below = cell + CPosition3.down;
                if (!playerManager.HasSpace(below))
                {
                    isGrounded = true;
                    fallSpeed = 0f;
                    break;
                }
                cell = below;
            }
            transform.position += Vector3.up * (feet.y - startY);
        }

        /// <summary>
        /// The cell the feet are in. Blocks are centred on whole numbers, so feet on a block's top
        /// belong to the cell above it.
        /// </summary>
        private static CPosition3 GetCell(Vector3 pFeet)
        {
            return new CPosition3(Mathf.RoundToInt(pFeet.x), Mathf.RoundToInt(pFeet.y + 0.01f), Mathf.RoundToInt(pFeet.z));
        }
    }
}
