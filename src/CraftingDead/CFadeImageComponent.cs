/*
 * Fades the alpha of all listed graphics together toward a target over fadeTime seconds in a
 * coroutine. ShowFade activates the object and fades to 1. HideFade fades to 0, and the coroutine
 * then deactivates the object. Only one fade runs at a time: a new fade stops the old one and
 * starts from the current alpha of the first graphic.
 */
using System.Collections;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Fades its graphics in when shown and out when hidden; hidden, the object is inactive.
    /// </summary>
    public class CFadeImageComponent : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Obrazky a texty, ktere se prolinaji")]
        private Graphic[] graphics;

        [SerializeField, Tooltip("Delka prolinani v sekundach")]
        private float fadeTime = 0.5f;

        private Coroutine fade;

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        public void ShowFade()
        {
            // A hidden object starts from clear, so it fades in.
            if (!gameObject.activeSelf)
            {
                SetAlpha(0f);
            }
            gameObject.SetActive(true);
            // An object that is already active keeps its alpha, so showing it during a fade-out
            // reverses from where it is.
            StartFade(1f);
        }

        public void HideFade()
        {
            // Unity cannot start a coroutine on an inactive object, so hiding something already
            // hidden does nothing.
            if (gameObject.activeInHierarchy)
            {
                StartFade(0f);
            }
        }

        private void StartFade(float pTargetAlpha)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
            fade = StartCoroutine(Fade(pTargetAlpha));
        }

        private IEnumerator Fade(float pTargetAlpha)
        {
            // Every graphic takes the first graphic's alpha on the first frame. Example: at time
            // 0.25 of a 0.5 s fade from 1 to 0, alpha is 0.5.
            float startAlpha = graphics.Length > 0 ? graphics[0].color.a : 0f;
            for (float time = 0f; time < fadeTime; time += Time.deltaTime)
            {
                SetAlpha(Mathf.Lerp(startAlpha, pTargetAlpha, time / fadeTime));
                yield return null;
            }
            SetAlpha(pTargetAlpha);
            // Cleared before deactivating, so the next StartFade finds no stale handle.
            fade = null;
            if (pTargetAlpha <= 0f)
            {
                gameObject.SetActive(false);
            }
        }

        private void SetAlpha(float pAlpha)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                Color color = graphics[i].color;
                color.a = pAlpha;
                graphics[i].color = color;
            }
        }
    }
}
