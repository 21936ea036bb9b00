// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of drawn UI parts; keeps its colour.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		private Color graphicColor = new Color(1f, 1f, 1f, 1f);

		/// <summary>White by default.</summary>
		public virtual Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; }
		}
	}
}
