// Stand-in for UnityEngine.UI.Text (Unity UI): a label that keeps its string.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string textValue = string.Empty;

		public virtual string text
		{
			get { return textValue; }
			set { textValue = value ?? string.Empty; }
		}
	}
}
