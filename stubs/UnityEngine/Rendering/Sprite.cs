// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture, drawn nowhere; it keeps
// only its texture.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		/// <summary>Blank placeholder (Resources.Load of missing art).</summary>
		internal Sprite()
		{
		}

		/// <summary>The texture it was made of (null for the blank placeholder).</summary>
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite { texture = texture };
		}
	}
}
