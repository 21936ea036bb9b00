// Stand-in for UnityEngine.Shader (Unity engine): a named shader and property ids.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		// Ids are handed out once per name and never cleared, so ids cached in static fields stay valid.
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		private static readonly Dictionary<string, Shader> shadersByName = new Dictionary<string, Shader>();

		static Shader()
		{
			EngineHost.Resetting += () =>
			{
				lock (shadersByName)
				{
					shadersByName.Clear();
				}
			};
		}

		internal Shader()
		{
		}

		/// <summary>The shader of that name (every name exists here: there is no shader library).</summary>
		public static Shader Find(string name)
		{
			lock (shadersByName)
			{
				Shader shader;
				if (!shadersByName.TryGetValue(name, out shader) || shader == null)
				{
					shader = new Shader();
					shader.name = name;
					shadersByName[name] = shader;
				}
				return shader;
			}
		}

		/// <summary>A stable id per property name.</summary>
		public static int PropertyToID(string name)
		{
			lock (propertyIds)
			{
				int id;
				if (!propertyIds.TryGetValue(name, out id))
				{
					id = propertyIds.Count + 1;
					propertyIds[name] = id;
				}
				return id;
			}
		}
	}
}
