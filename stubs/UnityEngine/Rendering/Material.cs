// Stand-in for UnityEngine.Material (Unity engine): stores the property values it is given and
// renders nothing. `color` is the "_Color" property, `mainTexture` the "_MainTex" one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private static readonly int ColorId = Shader.PropertyToID("_Color");
		private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

		private Dictionary<int, float> floats = new Dictionary<int, float>();
		private Dictionary<int, Color> colors = new Dictionary<int, Color>();
		private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private Dictionary<int, Vector2> textureOffsets = new Dictionary<int, Vector2>();

		// Set when Renderer.material made this material as that renderer's own copy.
		internal Renderer instanceOwner;

		/// <summary>Blank placeholder (Resources.Load of missing art).</summary>
		internal Material()
		{
		}

		/// <summary>A copy of source's property values.</summary>
		public Material(Material source)
		{
			floats = new Dictionary<int, float>(source.floats);
			colors = new Dictionary<int, Color>(source.colors);
			textures = new Dictionary<int, Texture>(source.textures);
			textureOffsets = new Dictionary<int, Vector2>(source.textureOffsets);
			name = source.name;
		}

		/// <summary>"_Color"; white until set.</summary>
		public Color color
		{
			get
			{
				Color value;
				return colors.TryGetValue(ColorId, out value) ? value : new Color(1f, 1f, 1f, 1f);
			}
			set { colors[ColorId] = value; }
		}

		/// <summary>"_MainTex".</summary>
		public Texture mainTexture
		{
			get { return GetTexture(MainTexId); }
			set { textures[MainTexId] = value; }
		}

		public void SetFloat(string name, float value)
		{
			floats[Shader.PropertyToID(name)] = value;
		}

		public void SetFloat(int nameID, float value)
		{
			floats[nameID] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			textures[Shader.PropertyToID(name)] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			textureOffsets[Shader.PropertyToID(name)] = value;
		}

		private Texture GetTexture(int id)
		{
			Texture value;
			return textures.TryGetValue(id, out value) ? value : null;
		}
	}
}
