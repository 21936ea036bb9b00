// Stand-in for UnityEngine.RectTransform (Unity engine): the Transform of a UI element. Layout is
// plain stored values: sizeDelta and the anchored position, a centred pivot, and rect/offsetMax
// derived from them as Unity does when the anchors meet. A GameObject gets one through
// AddComponent<RectTransform>().
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 sizeDeltaValue;
		internal Vector2 anchoredPositionValue;
		internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		internal override void CopyLocalFrom(Transform source)
		{
			base.CopyLocalFrom(source);
			var rectSource = source as RectTransform;
			if (rectSource != null)
			{
				sizeDeltaValue = rectSource.sizeDeltaValue;
				anchoredPositionValue = rectSource.anchoredPositionValue;
				pivotValue = rectSource.pivotValue;
			}
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		/// <summary>The upper right corner's offset: anchoredPosition + sizeDelta * (1 - pivot).</summary>
		public Vector2 offsetMax
		{
			get
			{
				return new Vector2(anchoredPositionValue.x + sizeDeltaValue.x * (1f - pivotValue.x),
					anchoredPositionValue.y + sizeDeltaValue.y * (1f - pivotValue.y));
			}
			set
			{
				var current = offsetMax;
				float dx = value.x - current.x;
				float dy = value.y - current.y;
				sizeDeltaValue = new Vector2(sizeDeltaValue.x + dx, sizeDeltaValue.y + dy);
				anchoredPositionValue = new Vector2(anchoredPositionValue.x + dx * pivotValue.x, anchoredPositionValue.y + dy * pivotValue.y);
			}
		}

		/// <summary>The rectangle in local space around the pivot.</summary>
		public Rect rect
		{
			get
			{
				return new Rect(-pivotValue.x * sizeDeltaValue.x, -pivotValue.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y);
			}
		}
	}
}
