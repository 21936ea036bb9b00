using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Countdown to a recurring event (such as an hourly bonus) in real time: the end time is kept
    /// in prefs under eventTimeData, read from the UnbiasedTime clock like CRealTimeCounter, so it
    /// keeps running while the app is closed and resists changes of the device clock.
    /// </summary>
    public class CEventController : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Klic, pod kterym se uklada konec odpoctu. Musi byt pro kazdou udalost jiny.")]
        protected string eventTimeData = string.Empty;

        [SerializeField]
        [Tooltip("Delka odpoctu v sekundach.")]
        private int eventDuration = 3600;

        /// <summary>
        /// Called once when the watched countdown ends.
        /// </summary>
        private Action onEventFinished;

        /// <summary>
        /// End of the watched countdown.
        /// </summary>
        private DateTime watchedEnd;

        /// <summary>
        /// Seconds until the countdown ends: negative once it has passed, 0 when none was ever
        /// started.
        /// </summary>
        protected double GetRemainingTime
        {
            get
            {
                DateTime end;
                if (!TryReadEnd(out end))
                {
                    return 0;
                }
                return (end - UnbiasedTime.Instance.Now()).TotalSeconds;
            }
        }

        /// <summary>
        /// Calls pOnFinished when the countdown ends. A running countdown goes on as it is; when
        /// none is running, addReward starts a new one of the event's length (the next reward),
        /// otherwise pOnFinished is called at once. Only the last given callback is called.
        /// </summary>
        protected void StartEventTimer(Action pOnFinished, bool addReward)
        {
            if (GetRemainingTime <= 0)
            {
                if (!addReward)
                {
                    onEventFinished = null;
                    pOnFinished();
                    return;
                }
                CPlayerPrefsX.SetString(eventTimeData, UnbiasedTime.Instance.Now().AddSeconds(eventDuration).ToBinary().ToString());
            }
            TryReadEnd(out watchedEnd);
            onEventFinished = pOnFinished;
        }

        /// <summary>
        /// Watches the countdown while the object is enabled; a disabled owner checks
        /// GetRemainingTime again when it is enabled.
        /// </summary>
        protected virtual void Update()
        {
            if (onEventFinished == null || (watchedEnd - UnbiasedTime.Instance.Now()).TotalSeconds > 0)
            {
                return;
            }
            Action finished = onEventFinished;
            onEventFinished = null;
            finished();
        }

        /// <summary>
        /// Unity stops watching with the object; the owner starts the timer again on enable.
        /// </summary>
        protected virtual void OnDisable()
        {
            onEventFinished = null;
        }

        private bool TryReadEnd(out DateTime pEnd)
        {
            long binary;
            if (long.TryParse(CPlayerPrefsX.GetString(eventTimeData, "0"), out binary) && binary != 0)
            {
                pEnd = DateTime.FromBinary(binary);
                return true;
            }
            pEnd = DateTime.MinValue;
            return false;
        }
    }
}
