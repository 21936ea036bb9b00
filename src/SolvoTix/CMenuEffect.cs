/*
 * Static helpers that tween UI values with LeanTween on an easeInOutQuad curve tied to the
 * target's GameObject, a coroutine that types text out, and number formatters. Each overload with
 * pOnComplete differs only by handing that callback to LeanTween for when the tween ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    public static class CMenuEffect
	{
		public static void AnimateSizeDelta(RectTransform pTrans, Vector2 pFrom, Vector2 pTo, float pTime)
		{
			LeanTween.value(pTrans.gameObject, (Vector2 f) => { pTrans.sizeDelta = f; }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad);
		}

		public static void AnimateSizeDelta(RectTransform pTrans, Vector2 pFrom, Vector2 pTo, float pTime, Action pOnComplete)
		{
			LeanTween.value(pTrans.gameObject, (Vector2 f) => { pTrans.sizeDelta = f; }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad)
				.setOnComplete(pOnComplete);
		}

		public static void AnimateNumber(Text pText, int pFrom, int pTo, float pTime)
		{
			// The tweened float is cast to int, truncating toward zero, then formatted with group
			// separators by GetNumber.
			LeanTween.value(pText.gameObject, (float f) => { pText.text = GetNumber((int)f); }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad);
		}

		public static void AnimateNumber(Text pText, int pFrom, int pTo, float pTime, Action pOnComplete)
		{
			LeanTween.value(pText.gameObject, (float f) => { pText.text = GetNumber((int)f); }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad)
				.setOnComplete(pOnComplete);
		}

		public static void AnimateNumberInText(Text pText, string pLeftPart, string pRightPart, int pFrom, int pTo, float pTime)
		{
			// Only the digits change during the tween; pLeftPart and pRightPart stay fixed around
			// them.
			LeanTween.value(pText.gameObject, (float f) => { pText.text = pLeftPart + GetNumber((int)f) + pRightPart; }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad);
		}

		public static void AnimateNumberInText(Text pText, string pLeftPart, string pRightPart, int pFrom, int pTo, float pTime, Action pOnComplete)
		{
			LeanTween.value(pText.gameObject, (float f) => { pText.text = pLeftPart + GetNumber((int)f) + pRightPart; }, pFrom, pTo, pTime)
				.setEase(LeanTweenType.easeInOutQuad)
				.setOnComplete(pOnComplete);
		}

		/// <summary>
		/// Coroutine that appends strComplete one character per step, waiting pTime divided by its
		/// length; it adds to the existing text, and an empty string exits without dividing.
		/// </summary>
		public static IEnumerator AnimateText(Text pText, string strComplete, float pTime)
		{
			var i = 0;
			while (i < strComplete.Length)
			{
				pText.text += strComplete[i++].ToString();
				yield return new WaitForSeconds(pTime / strComplete.Length);
			}
		}

		public static string GetNumber(int pNumber)
		{
			// Example: 1234567 becomes 1,234,567; the separator follows the current culture.
			return String.Format("{0:#,0}", pNumber);
		}

		public static string GetPlusMinusNumberF(float pNumber)
		{
			// Only positive values get a plus sign; zero stays unsigned and negatives keep their
			// own minus.
			return pNumber > 0 ? "+" + pNumber.ToString() : pNumber.ToString();
		}
		public static string GetPlusMinusNumberI(int pNumber)
		{
			return pNumber > 0 ? "+" + pNumber.ToString() : pNumber.ToString();
		}
	}
}
