/*
 * Keeps a countdown whose end time is stored in CPlayerPrefsX under key, so it keeps running while
 * the app is closed. Awake loads the stored end or starts a fresh one. A one-second coroutine then
 * polls until that end passes and calls the virtual OnCountdownFinished. Pause, quit and
 * ResetTimer write the end time back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// Countdown, který se trenuje i mimo aplikaci.
	/// </summary>
    public class CRealTimeCounter : CExtendedMonoBehaviour {


        private DateTime timerEndTimestamp;

        [SerializeField]
        [Tooltip("Klíč, pod kterým se ukládá časová známka. Musí být pro každý objekt jiná!")]
        protected string key;

        [SerializeField]
        [Tooltip("Čas (v sekundách), po kterém se zavolá metoda OnCountdownFinished.")]
        private int timeToCountdown;

        private Coroutine tick;

        protected virtual void Awake() {
            // A fresh default end time is only held in memory here; it is stored on the first
            // pause, quit or ResetTimer.
            timerEndTimestamp = ReadTimestamp(key, UnbiasedTime.Instance.Now().AddSeconds(timeToCountdown));
            tick = StartCoroutine(OneSecondTick());
        }

        public bool CountdownFinished() {
            return (timerEndTimestamp - UnbiasedTime.Instance.Now()).TotalSeconds < 0;
        }

        public void ResetTimer() {
            WriteTimestamp(key, UnbiasedTime.Instance.Now().AddSeconds(timeToCountdown));
            timerEndTimestamp = ReadTimestamp(key, UnbiasedTime.Instance.Now().AddSeconds(timeToCountdown));
            // The tick started earlier is stopped, so the finish runs once, for this countdown.
            if (tick != null) StopCoroutine(tick);
            tick = StartCoroutine(OneSecondTick());
        }

        public TimeSpan GetTimeRemaining() {
            return timerEndTimestamp - UnbiasedTime.Instance.Now();
        }

        protected virtual void OnCountdownFinished() {
            Debug.Log("countdown finished");
        }

        protected IEnumerator OneSecondTick() {
            while (!CountdownFinished()) yield return new WaitForSeconds(1);
            // Polling once a second means this call can lag the stored end by up to about a
            // second.
            OnCountdownFinished();
        }

        private void OnApplicationPause(bool paused) {
            if (paused) {
                WriteTimestamp(key, timerEndTimestamp);
            } else {
                // On resume the end time written at pause is read back; the default applies only
                // if nothing was stored.
                timerEndTimestamp = ReadTimestamp(key, UnbiasedTime.Instance.Now().AddSeconds(timeToCountdown));
            }
        }

        protected override void OnApplicationQuit() {
            WriteTimestamp(key, timerEndTimestamp);
            base.OnApplicationQuit();
        }

        #region helper methods
        private DateTime ReadTimestamp(string pKey, DateTime defaultValue) {
            // An unset key yields "0", which means no timestamp; a non-numeric stored string makes
            // Convert.ToInt64 throw FormatException.
            var timestamp = Convert.ToInt64(CPlayerPrefsX.GetString(pKey, "0"));
            if (timestamp == 0) return defaultValue;
            // ToBinary and FromBinary keep the DateTime's Kind along with its ticks.
            return DateTime.FromBinary(timestamp);
        }

        private void WriteTimestamp(string pKey, DateTime time) {
            CPlayerPrefsX.SetString(pKey, time.ToBinary().ToString());
        }
        #endregion
    }
}
