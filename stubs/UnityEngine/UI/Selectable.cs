// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of controls the player can use.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		private bool isInteractable = true;

		/// <summary>True by default.</summary>
		public bool interactable
		{
			get { return isInteractable; }
			set { isInteractable = value; }
		}
	}
}
