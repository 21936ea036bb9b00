// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture, drawn nowhere; it keeps
// nothing.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		/// <summary>Blank placeholder (Resources.Load of missing art).</summary>
		internal Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite();
		}
	}
}
