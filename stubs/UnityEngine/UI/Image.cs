// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite (here: keeps it).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite imageSprite;

		public Sprite sprite
		{
			get { return imageSprite; }
			set { imageSprite = value; }
		}
	}
}
