// Stand-in for UnityEngine.Resources (Unity engine): Load finds, by path, a resource the host
// registered (EngineHost.RegisterResource), a prefab the host registered (EngineHost.RegisterPrefab,
// built once on first load), a TextAsset from the file Application.dataPath/Resources/path or
// EngineHost.ResourcesFolder/path (.bytes, .txt, .json, ...), or for art types (Texture2D,
// Sprite, Mesh, Material, AudioClip, ...) a blank placeholder named after the path. Anything else
// is null, as a missing asset is in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly string[] textExtensions = { ".bytes", ".txt", ".json", ".xml", ".csv", ".yaml" };

		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>A prefab registered by the host: built in asset mode on first load.</summary>
		sealed class Prefab
		{
			public Func<GameObject> build;
			public GameObject asset;
			public bool building;
		}

		Resources()
		{
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null)
			{
				return null;
			}
			string key = Normalize(path);
			var type = systemTypeInstance;

			Object found;
			if (registered.TryGetValue(key, out found) && found)
			{
				var fit = Fit(found, type);
				if (fit != null)
				{
					return fit;
				}
			}
			Prefab prefab;
			if (prefabs.TryGetValue(key, out prefab))
			{
				var fit = Fit(BuildPrefab(prefab), type);
				if (fit != null)
				{
					return fit;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				var text = LoadText(key);
				if (text != null || type == typeof(TextAsset))
				{
					return text;
				}
			}
			return Placeholder(key, type);
		}

		/// <summary>Drops a loaded asset from the cache (the next Load makes a new one).</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			if (ReferenceEquals(assetToUnload, null))
			{
				return;
			}
			var keys = new List<string>();
			foreach (var entry in loaded)
			{
				if (ReferenceEquals(entry.Value, assetToUnload))
				{
					keys.Add(entry.Key);
				}
			}
			foreach (var key in keys)
			{
				loaded.Remove(key);
			}
		}

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		/// <summary>found as the requested type: itself, or a component of a GameObject; null if neither.</summary>
		static Object Fit(Object found, Type type)
		{
			if (!found)
			{
				return null;
			}
			if (type.IsInstanceOfType(found))
			{
				return found;
			}
			var go = found as GameObject;
			if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
			{
				return go.GetComponent(type);
			}
			return null;
		}

		static GameObject BuildPrefab(Prefab prefab)
		{
			if (prefab.asset || prefab.building)
			{
				return prefab.asset;
			}
			prefab.building = true;
			EngineHost.assetDepth++;
			try
			{
				prefab.asset = prefab.build();
			}
			finally
			{
				EngineHost.assetDepth--;
				prefab.building = false;
			}
			return prefab.asset;
		}

		static TextAsset LoadText(string key)
		{
			Object cached;
			string cacheKey = key + "|" + typeof(TextAsset).FullName;
			if (loaded.TryGetValue(cacheKey, out cached) && cached)
			{
				return (TextAsset)cached;
			}
			string file = FindTextFile(key);
			if (file == null)
			{
				return null;
			}
			var asset = new TextAsset(File.ReadAllBytes(file), LastSegment(key));
			loaded[cacheKey] = asset;
			return asset;
		}

		/// <summary>As in Unity's editor, the project's Resources folder under Application.dataPath (where the POI
		/// editor saves) comes first, then the shipped files.</summary>
		static string FindTextFile(string key)
		{
			return FindTextFile(Path.Combine(Application.dataPath, "Resources"), key) ?? FindTextFile(EngineHost.ResourcesFolder, key);
		}

		static string FindTextFile(string folder, string key)
		{
			if (string.IsNullOrEmpty(folder))
			{
				return null;
			}
			string basePath = Path.Combine(folder, key.Replace('/', Path.DirectorySeparatorChar));
			foreach (var extension in textExtensions)
			{
				if (File.Exists(basePath + extension))
				{
					return basePath + extension;
				}
			}
			// Unity's paths ignore case; look again without it.
			string directory = Path.GetDirectoryName(basePath);
			string fileName = Path.GetFileName(basePath);
			if (!Directory.Exists(directory))
			{
				return null;
			}
			foreach (var extension in textExtensions)
			{
				foreach (var candidate in Directory.GetFiles(directory))
				{
					if (string.Equals(Path.GetFileName(candidate), fileName + extension, StringComparison.OrdinalIgnoreCase))
					{
						return candidate;
					}
				}
			}
			return null;
		}

		static string LastSegment(string key)
		{
			int slash = key.LastIndexOf('/');
			return slash < 0 ? key : key.Substring(slash + 1);
		}

		/// <summary>A blank art asset (cached per path and type); null for GameObjects, components and text.</summary>
		static Object Placeholder(string key, Type type)
		{
			if (type.IsAbstract && type.IsAssignableFrom(typeof(Texture2D)))
			{
				type = typeof(Texture2D);
			}
			if (type == typeof(Object) || type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type)
				|| typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)
				|| typeof(TextAsset).IsAssignableFrom(type))
			{
				return null;
			}
			string cacheKey = key + "|" + type.FullName;
			Object cached;
			if (loaded.TryGetValue(cacheKey, out cached) && cached)
			{
				return cached;
			}
			Object asset;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = ScriptableObject.CreateInstance(type);
			}
			else
			{
				try
				{
					asset = (Object)Activator.CreateInstance(type, nonPublic: true);
				}
				catch (MissingMethodException)
				{
					return null;
				}
			}
			if (asset == null)
			{
				return null;
			}
			asset.name = LastSegment(key);
			loaded[cacheKey] = asset;
			return asset;
		}

		// ---- host side (EngineHost) ----

		internal static void Register(string path, Object asset)
		{
			registered[Normalize(path)] = asset;
		}

		internal static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabs[Normalize(path)] = new Prefab { build = build };
		}

		/// <summary>Forgets every registration; the assets built or made here count as destroyed.</summary>
		internal static void ResetState()
		{
			foreach (var prefab in prefabs.Values)
			{
				if (!ReferenceEquals(prefab.asset, null))
				{
					EngineHost.MarkDestroyed(prefab.asset);
				}
			}
			foreach (var asset in loaded.Values)
			{
				asset.isDestroyed = true;
			}
			registered.Clear();
			prefabs.Clear();
			loaded.Clear();
		}
	}
}
