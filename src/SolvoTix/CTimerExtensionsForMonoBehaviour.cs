/*
 * Runs a delegate after a delay, optionally repeating, as a coroutine on the given MonoBehaviour.
 * Each Timer overload starts Invoker and returns its enumerator, which StopTimer needs to stop it.
 */
namespace SolvoTix
{
    using System;
    using System.Collections;
    using UnityEngine;

    public static class CTimerExtensionsForMonoBehaviour
    {
        private static IEnumerator Invoker(Action pAction, float pDelay, int pCount, float pPause,
            bool pUseTimeScale, bool pInfinite)
        {
            var currentTimer = 0f;
            // Time is added per frame, scaled or unscaled. The delegate runs on the first step
            // after the total reaches pDelay; with pDelay 0 it runs at once inside StartCoroutine.
            while (currentTimer < pDelay)
            {
                currentTimer += GetDeltaTime(pUseTimeScale);
                yield return null;
            }

            // The first call happens whatever pCount is, so a count of 0 or less still fires once.
            pAction();
            pCount--;
            currentTimer = 0;

            while (pCount > 0 || pInfinite)
            {
                // The frame that reaches pPause only adds time, and the call comes on the next
                // step, so calls are at least pPause plus one frame apart. Example: pCount 3 and
                // pPause 1 give three calls.
                if (currentTimer < pPause)
                {
                    currentTimer += GetDeltaTime(pUseTimeScale);
                }
                else
                {
                    pCount--;
                    currentTimer = 0f;
                    pAction();
                }

                yield return null;
            }
        }

        private static float GetDeltaTime(bool pUseTimeScale)
        {
            return pUseTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
        }

        public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, bool pUseTimeScale = true)
        {
            var timer = Invoker(pDelegate, pDelay, 1, 0, pUseTimeScale, false);
            pMono.StartCoroutine(timer);
            return timer;
        }

        public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, int pCount, float pPause,
            bool pUseTimeScale = true)
        {
            var timer = Invoker(pDelegate, pDelay, pCount, pPause, pUseTimeScale, false);
            pMono.StartCoroutine(timer);
            return timer;
        }

        public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, float pPause,
            bool pUseTimeScale = true)
        {
            // pCount goes below zero after the first call, so pInfinite alone keeps it repeating
            // until stopped.
            var timer = Invoker(pDelegate, pDelay, 0, pPause, pUseTimeScale, true);
            pMono.StartCoroutine(timer);
            return timer;
        }

        public static void StopTimer(this MonoBehaviour pMono, IEnumerator pDelegate)
        {
            pMono.StopCoroutine(pDelegate);
        }
    }
}
