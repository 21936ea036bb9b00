// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): keeps the resolution a canvas is laid out for.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		private Vector2 resolution = new Vector2(800f, 600f);

		/// <summary>800×600 by default, as in Unity.</summary>
		public Vector2 referenceResolution
		{
			get { return resolution; }
			set { resolution = value; }
		}
	}
}
