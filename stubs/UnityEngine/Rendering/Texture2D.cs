// Stand-in for UnityEngine.Texture2D (Unity engine): a pixel array kept in memory, shown nowhere.
// Pixels are stored only once set: until then the texture is all clear (0,0,0,0) and holds no
// array, so a big blank placeholder costs nothing.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		/// <summary>Size of the blank placeholder that Resources.Load makes for missing art.</summary>
		private const int PlaceholderSize = 1024;

		private int textureWidth;
		private int textureHeight;
		// Row by row from the bottom-left; null while all clear.
		private Color[] pixels;

		/// <summary>Blank placeholder (Resources.Load of missing art): 1024×1024, all clear.</summary>
		internal Texture2D() : this(PlaceholderSize, PlaceholderSize)
		{
		}

		public Texture2D(int width, int height)
		{
			if (width < 0 || height < 0)
			{
				throw new ArgumentException("Texture width and height must not be negative.");
			}
			textureWidth = width;
			textureHeight = height;
		}

		public override int width
		{
			get { return textureWidth; }
		}

		public override int height
		{
			get { return textureHeight; }
		}

		/// <summary>The block's pixels row by row from its bottom-left; the block must lie inside the texture.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0
				|| x + blockWidth > textureWidth || y + blockHeight > textureHeight)
			{
				throw new ArgumentException(string.Format(
					"Texture rectangle is out of bounds ({0}, {1}, {2}, {3} in a {4}x{5} texture).",
					x, y, blockWidth, blockHeight, textureWidth, textureHeight));
			}
			var result = new Color[blockWidth * blockHeight];
			if (pixels != null)
			{
				for (int row = 0; row < blockHeight; row++)
				{
					Array.Copy(pixels, (y + row) * textureWidth + x, result, row * blockWidth, blockWidth);
				}
			}
			return result;
		}

		/// <summary>Sets all pixels; colors needs width×height entries.</summary>
		public void SetPixels(Color[] colors)
		{
			if (colors == null)
			{
				throw new ArgumentNullException(nameof(colors));
			}
			int count = textureWidth * textureHeight;
			if (colors.Length < count)
			{
				throw new ArgumentException("Array size must be at least width*height.");
			}
			pixels = new Color[count];
			Array.Copy(colors, pixels, count);
		}

		/// <summary>Takes the size of a PNG or JPEG image (its pixels stay blank); false for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				// walk the JPEG segments to a start-of-frame marker
				for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
				{
					if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						break;
					}
				}
			}
			if (w <= 0 || h <= 0)
			{
				return false;
			}
			textureWidth = w;
			textureHeight = h;
			pixels = null;
			return true;
		}

		/// <summary>Uploads to the graphics card in Unity; nothing here.</summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}
	}
}
