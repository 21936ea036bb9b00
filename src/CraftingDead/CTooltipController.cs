using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Short messages shown one after another, each for its own time.
    /// </summary>
    public class CTooltipController : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Panel tooltipu (potomek, ne tento objekt)")]
        private GameObject tooltipPanel;

        [SerializeField, Tooltip("Povinne. Text tooltipu")]
        private Text tooltipText;

        private struct STooltip
        {
            public string text;
            public float duration;
        }

        /// <summary>
        /// The tooltips to show, the one on screen first.
        /// </summary>
        private readonly Queue<STooltip> tooltips = new Queue<STooltip>();

        /// <summary>
        /// Seconds the shown tooltip has been on screen; below 0 while none is shown.
        /// </summary>
        private float shownTime = -1f;

        /// <summary>
        /// Tooltips waiting or on screen.
        /// </summary>
        public int QueueSize
        {
            get { return tooltips.Count; }
        }

        private void Awake()
        {
            CAssert.AutoCheck<CTooltipController>(this);
            tooltipPanel.SetActive(false);
        }

        /// <summary>
        /// Shows pText for pDuration seconds, after the tooltips already queued.
        /// </summary>
        public void AddTooltip(string pText, float pDuration)
        {
            STooltip tooltip;
            tooltip.text = pText;
            tooltip.duration = pDuration;
            tooltips.Enqueue(tooltip);
            if (shownTime < 0f)
            {
                ShowNext();
            }
        }

        private void Update()
        {
            if (shownTime < 0f)
            {
                return;
            }
            shownTime += Time.unscaledDeltaTime;
            if (shownTime >= tooltips.Peek().duration)
            {
                tooltips.Dequeue();
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (tooltips.Count == 0)
            {
                shownTime = -1f;
                tooltipPanel.SetActive(false);
                return;
            }
            shownTime = 0f;
            tooltipText.text = tooltips.Peek().text;
            tooltipPanel.SetActive(true);
        }
    }
}
