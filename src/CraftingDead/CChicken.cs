namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;



    public sealed class CChicken : CFriendlyNpc
    {
        [Tooltip("S jakou pravdepodobnosti snese vejce")]
        [SerializeField]
        private float eggProbability = 0.6f;


        private void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            base.OnEnable();
        }


        /// <summary>
        /// Each dawn a living chicken lays an egg with probability eggProbability; at 0.6 that is
        /// three days in five.
        /// </summary>
        public override void OnDayStart()
        {
            if (alive && Random.value < this.eggProbability)
            {
                LayEgg();
            }
        }


        /// <summary>
        /// The egg is an item placed in the free cell at the chicken's feet; breaking it picks it up.
        /// </summary>
        private void LayEgg()
        {
            CWorld world = CGameController.Instance.world;
            if (world.GetBlock(centerPosition) == null)
            {
                world.CreateBlock(EBlockType.Egg, centerPosition, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            }
        }
    }
}
