// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): keeps its position.
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		private float scrollValue;

		/// <summary>Position from 0 to 1 (clamped).</summary>
		public float value
		{
			get { return scrollValue; }
			set { scrollValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}
	}
}
