using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// One slot of the furnace queue: a product being made or waiting, how many runs of it are
    /// left, and the fuel put in for it. The slot keeps its own clock for the current run; the
    /// coroutine that ends the run belongs to the melting manager and runs on the player.
    /// </summary>
    public class CMeltingItemWaiting : CMonoBehaviour
    {
        /// <summary>
        /// Slack for comparing the run's clock with the coroutine's wait, which rounds alike but
        /// not always to the same float.
        /// </summary>
        private const float TIME_EPSILON = 0.001f;

        [SerializeField, Tooltip("Povinne. Obrazek produktu")]
        private Image productImage;

        [SerializeField, Tooltip("Povinne. Pocet kusu produktu, ktere se jeste vyrobi")]
        private Text amountText;

        [SerializeField, Tooltip("Povinne. Ukazatel prubehu taveni (meni se jeho sirka)")]
        private RectTransform progressBar;

        [SerializeField, CanBeNull, Tooltip("Obrazek prazdneho slotu")]
        private Sprite emptySprite;

        /// <summary>
        /// The item the slot makes; None when the slot is free.
        /// </summary>
        public EBlockType ProductType { get; private set; }

        /// <summary>
        /// Pieces one run gives.
        /// </summary>
        public int Amount { get; private set; }

        /// <summary>
        /// Seconds one run takes.
        /// </summary>
        public float ProduceTime { get; private set; }

        /// <summary>
        /// The fuel put in for this slot's runs, as it was taken from the inventory, less the
        /// units the melted runs burnt.
        /// </summary>
        public LinkedList<SResource> InsertedEnergy
        {
            get { return insertedEnergy; }
        }

        private readonly LinkedList<SResource> insertedEnergy = new LinkedList<SResource>();

        /// <summary>
        /// Energy of the fuel units already burnt that no run has used yet.
        /// </summary>
        private int energyLeft;

        private bool occupied;
        private int multiplier;

        private Coroutine timer;
        private float timerStart;
        private float timerDuration;
        private bool paused;
        private float pausedRest;
        private bool melting;

        /// <summary>
        /// Seconds left of the current run: all of ProduceTime before it starts, what was left
        /// when it was paused.
        /// </summary>
        public float RestTime
        {
            get
            {
                if (timer != null)
                {
                    return Mathf.Max(0f, timerDuration - (Time.time - timerStart));
                }
                return paused ? pausedRest : ProduceTime;
            }
        }

        private void Awake()
        {
            CAssert.AutoCheck<CMeltingItemWaiting>(this);
        }

        private void Update()
        {
            float progress = melting && timerDuration > 0f ? 1f - RestTime / timerDuration : 0f;
            progressBar.localScale = new Vector3(progress, 1f, 1f);
        }

        /// <summary>
        /// Runs still to make, the current one included.
        /// </summary>
        public int GetMultiplier()
        {
            return multiplier;
        }

        public void SubMultiplier(int pCount)
        {
            multiplier -= pCount;
            ShowSlot();
        }

        /// <summary>
        /// More runs of the same product, with the fuel put in for them.
        /// </summary>
        public void AddMultiplier(EBlockType pEnergyType, int pEnergyAmount, int pMultiplier)
        {
            multiplier += pMultiplier;
            AddEnergy(pEnergyType, pEnergyAmount);
            ShowSlot();
        }

        /// <summary>
        /// A run melted: its recipe's energy burns the fuel put in, whole units from the first
        /// one, so InsertedEnergy keeps only fuel that no run has used.
        /// </summary>
        public void BurnEnergy()
        {
            int energy;
            CConfigMelting.meltingCombosEnergy.TryGetValue(ProductType, out energy);
            energyLeft -= energy;
            while (energyLeft < 0 && insertedEnergy.Count > 0)
            {
                SResource fuel = insertedEnergy.First.Value;
                energyLeft += CConfigMelting.meltingEnergy[fuel.blockType];
                fuel.amount--;
                if (fuel.amount > 0)
                {
                    insertedEnergy.First.Value = fuel;
                }
                else
                {
                    insertedEnergy.RemoveFirst();
                }
            }
        }

        /// <summary>
        /// Takes the slot for pMultiplier runs of pProduct, with the fuel put in for them. The
        /// slot counts as set from here on, before any timer runs.
        /// </summary>
        public void SetParams(EBlockType pEnergyType, int pEnergyAmount, SProduct pProduct, int pMultiplier)
        {
            ClearSlot();
            occupied = true;
            ProductType = pProduct.product.blockType;
            Amount = pProduct.product.amount;
            ProduceTime = pProduct.produceTime;
            multiplier = pMultiplier;
            AddEnergy(pEnergyType, pEnergyAmount);
            ShowSlot();
        }

        /// <summary>
        /// Starts the clock of a run with the coroutine that ends it.
        /// </summary>
        public void SetTimer(Coroutine pTimer)
        {
            timer = pTimer;
            timerStart = Time.time;
            timerDuration = ProduceTime;
            paused = false;
        }

        /// <summary>
        /// The slot holds a product, whether or not its run has started.
        /// </summary>
        public bool IsSetTimer()
        {
            return occupied;
        }

        /// <summary>
        /// The current run has had all its time.
        /// </summary>
        public bool IsTimerDone()
        {
            return timer != null && Time.time - timerStart >= timerDuration - TIME_EPSILON;
        }

        /// <summary>
        /// Frees the slot. With pStopTimer a run still going is stopped, so it gives nothing.
        /// </summary>
        public void ResetTimer(bool pStopTimer)
        {
            if (pStopTimer && timer != null)
            {
                CSingleton<CGameController>.Instance.playerManager.StopCoroutine(timer);
            }
            ClearSlot();
            ShowSlot();
        }

        /// <summary>
        /// Stops the current run and keeps the time it has left.
        /// </summary>
        public void PauseTimer()
        {
            if (timer == null)
            {
                return;
            }
            pausedRest = RestTime;
            CSingleton<CGameController>.Instance.playerManager.StopCoroutine(timer);
            timer = null;
            paused = true;
            melting = false;
        }

        /// <summary>
        /// Goes on with a paused run for the time it had left, ended by pTimer.
        /// </summary>
        public void ResumeTimer(Coroutine pTimer)
        {
            float rest = RestTime;
            timer = pTimer;
            timerStart = Time.time;
            timerDuration = rest;
            paused = false;
            melting = true;
        }

        /// <summary>
        /// Shows the slot as melting: its progress bar fills over the run.
        /// </summary>
        public void MeltItem()
        {
            melting = true;
        }

        /// <summary>
        /// Takes over pOther's product, runs and fuel, as a queue slot moving up; the run starts
        /// afresh.
        /// </summary>
        public void SetItem(CMeltingItemWaiting pOther)
        {
            ClearSlot();
            occupied = pOther.occupied;
            ProductType = pOther.ProductType;
            Amount = pOther.Amount;
            ProduceTime = pOther.ProduceTime;
            multiplier = pOther.multiplier;
            foreach (SResource energy in pOther.insertedEnergy)
            {
                insertedEnergy.AddLast(energy);
            }
            ShowSlot();
        }

        private void AddEnergy(EBlockType pEnergyType, int pEnergyAmount)
        {
            if (pEnergyType == EBlockType.None)
            {
                return;
            }
            SResource energy = new SResource();
            energy.blockType = pEnergyType;
            energy.amount = pEnergyAmount;
            insertedEnergy.AddLast(energy);
        }

        private void ClearSlot()
        {
            insertedEnergy.Clear();
            energyLeft = 0;
            occupied = false;
            ProductType = EBlockType.None;
            Amount = 0;
            ProduceTime = 0f;
            multiplier = 0;
            timer = null;
            paused = false;
            pausedRest = 0f;
            melting = false;
        }

        /// <summary>
        /// Shows the product and how many pieces the slot still makes.
        /// </summary>
        private void ShowSlot()
        {
            if (occupied)
            {
                productImage.sprite = CConfigBlocks.GetBlockSprite(ProductType);
                amountText.text = (Amount * multiplier).ToString();
            }
            else
            {
                productImage.sprite = emptySprite;
                amountText.text = string.Empty;
            }
        }
    }
}
