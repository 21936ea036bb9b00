// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture, drawn nowhere.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		private Texture2D spriteTexture;
		private Rect spriteRect;

		/// <summary>Blank placeholder (Resources.Load of missing art): the whole of a blank placeholder texture.</summary>
		internal Sprite()
		{
			spriteRect = new Rect(0f, 0f, Texture2D.PlaceholderSize, Texture2D.PlaceholderSize);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight);
		}

		/// <summary>Only the texture and rect are kept (nothing is drawn).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			var sprite = new Sprite();
			sprite.spriteTexture = texture;
			sprite.spriteRect = rect;
			return sprite;
		}

		public Texture2D texture
		{
			get
			{
				if (spriteTexture is null)
				{
					spriteTexture = new Texture2D();
				}
				return spriteTexture;
			}
		}

		/// <summary>The rectangle in the texture, in pixels.</summary>
		public Rect rect
		{
			get { return spriteRect; }
		}
	}
}
