/*
 * Drives a button that stays locked while a base-class event countdown runs and unlocks with a
 * pulse animation when it ends. OnEnable resets the locked state, picks the finish path from
 * GetRemainingTime and starts a once-a-second text refresh. The countdown callback
 * OnCountdownFinished unlocks the button, and ResetClickAction locks it again and restarts the
 * timer. Both paths share finalText, the translated label shown once no time remains.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix {

    [RequireComponent(typeof(Button))]
    public class CHourBonusButton : CEventController {


        [SerializeField]
        [Tooltip("Povinné! Button, na kterém tato komponenta je")]
        private Button thisButton;

        [SerializeField]
        [Tooltip("Povinné! Text, kde se zobrazí zbývající čas")]
        private Text timeText;

        [SerializeField]
        [Tooltip("Povinné! Id textu (v CTextTranslation), který se zobrazí po skončení odpočtu")]
        private string finalTextId;

        [SerializeField]
        [Tooltip("Nepovinné. Animátor tlačítka")]
        private CScaleAnimationComponent scaleAnimation;

        private string finalText;

        [SerializeField]
        [Tooltip("Zobrazení části času. Kombinace showHours=true, showMinutes=false showSeconds=true nedává smysl a nezobrazí se správně.")]
        private bool showHours = true;
        [SerializeField]
        private bool showMinutes = true;
        [SerializeField]
        private bool showSeconds = true;

        protected void OnEnable() {
            // Falls back to an animator on the same GameObject; if none is there, StartAnimation
            // and StopAnimation do nothing.
            if (scaleAnimation == null) {
                scaleAnimation = GetComponent<CScaleAnimationComponent>();
            }
            StopAnimation();
            thisButton.interactable = false;
            // Loaded before the first UpdateText, which shows it whenever no time remains.
            finalText = CSingleton<CTranslation>.Instance.GetText(finalTextId);
            // An empty eventTimeData is replaced by a default key so the inherited timer has one
            // to use.
            if (eventTimeData.Length == 0) {
                eventTimeData = "hourButton";
            }
            var remainingTime = GetRemainingTime;

            // A remaining time that is already negative unlocks at once instead of starting a
            // timer; exactly zero takes the timer branch.
            if (remainingTime < 0) {
                OnCountdownFinished();
            } else {
                StartEventTimer(OnCountdownFinished, addReward: true);
            }

            StartCoroutine(UpdateTextEverySecond());
        }

        void Start() {
            UpdateText();
        }

        protected virtual void OnCountdownFinished() {
            StartAnimation();
            thisButton.interactable = true;
            UpdateText();
        }

        public void ResetClickAction() {
            StopAnimation();
            thisButton.interactable = false;
            StartEventTimer(OnCountdownFinished, addReward: true);
            UpdateText();
        }

        private IEnumerator UpdateTextEverySecond() {
            while (true) {
                UpdateText();
                yield return new WaitForSeconds(1f);
            }
        }

        public void UpdateText() {
            // Example: 3725 s gives Hours 1, Minutes 2 and Seconds 5, shown as 01:02:05 with all
            // parts on. TimeSpan.Hours is only the 0–23 hour part, so whole days are not shown.
            var timeSpan = TimeSpan.FromSeconds(GetRemainingTime);

            var time = finalText;      
            // Zero or negative time keeps the translated final text.
            if (timeSpan.TotalSeconds > 0) {
                time = string.Empty;
                if (showHours) time += string.Format("{0:D2}", timeSpan.Hours);
                if (showHours && showMinutes) time += ":";
                if (showMinutes) time += string.Format("{0:D2}", timeSpan.Minutes);
                if (showMinutes && showSeconds) time += ":";
                if (showSeconds) time += string.Format("{0:D2}", timeSpan.Seconds);
            }

            timeText.text = time;
        }

        private void OnLanguageChanged(CTranslation pTranslation) {
            finalText = CSingleton<CTranslation>.Instance.GetText(finalTextId);
        }

        private void StartAnimation() {
            if (scaleAnimation == null) return;
            scaleAnimation.StartPulse();
        }

        private void StopAnimation() {
            if (scaleAnimation == null) return;
            scaleAnimation.StopPulse();
        }
    }
}
