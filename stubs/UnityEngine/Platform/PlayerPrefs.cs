// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/float/string values by key, kept in
// playerprefs.json under Application.persistentDataPath. Loaded lazily (again when the data folder
// changes or after EngineHost.Reset), written by Save and when the application quits, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "playerprefs.json";

		private static readonly object sync = new object();

		// One entry a key: its kind ("int", "float" or "string") and value.
		private static Dictionary<string, Entry> entries;
		private static string loadedFrom;

		private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			WriteIndented = true,
			Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
			DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault
		};

		private sealed class Entry
		{
			public string Kind { get; set; }
			public int Int { get; set; }
			public float Float { get; set; }
			public string String { get; set; }
		}

		static PlayerPrefs()
		{
			EngineHost.Resetting += () =>
			{
				lock (sync)
				{
					entries = null;
					loadedFrom = null;
				}
			};
		}

		public static void SetInt(string key, int value)
		{
			Set(key, new Entry { Kind = "int", Int = value });
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, new Entry { Kind = "float", Float = value });
		}

		public static void SetString(string key, string value)
		{
			Set(key, new Entry { Kind = "string", String = value ?? "" });
		}

		/// <summary>defaultValue when the key is missing or holds another kind of value.</summary>
		public static int GetInt(string key, int defaultValue)
		{
			Entry e = Get(key);
			return e != null && e.Kind == "int" ? e.Int : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Entry e = Get(key);
			return e != null && e.Kind == "float" ? e.Float : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			Entry e = Get(key);
			return e != null && e.Kind == "string" ? e.String : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		/// <summary>Writes the values to disk (EngineHost.Quit does too).</summary>
		public static void Save()
		{
			lock (sync)
			{
				Load();
				WriteFile();
			}
		}

		private static Entry Get(string key)
		{
			if (key == null)
			{
				return null;
			}
			lock (sync)
			{
				return Load().TryGetValue(key, out Entry e) ? e : null;
			}
		}

		private static void Set(string key, Entry entry)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
			lock (sync)
			{
				Load()[key] = entry;
			}
		}

		private static string FilePath(string folder)
		{
			return Path.Combine(folder, FileName);
		}

		// The entries of the current data folder, read from its file when not read yet.
		private static Dictionary<string, Entry> Load()
		{
			string folder = Application.persistentDataPath;
			if (entries != null && loadedFrom == folder)
			{
				return entries;
			}
			entries = new Dictionary<string, Entry>();
			loadedFrom = folder;
			string path = FilePath(folder);
			if (File.Exists(path))
			{
				try
				{
					Dictionary<string, Entry> read = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path), jsonOptions);
					if (read != null)
					{
						foreach (KeyValuePair<string, Entry> pair in read)
						{
							if (pair.Value != null)
							{
								entries[pair.Key] = pair.Value;
							}
						}
					}
				}
				catch (Exception ex)
				{
					Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + ex.Message);
				}
			}
			return entries;
		}

		private static void WriteFile()
		{
			string path = FilePath(loadedFrom);
			Directory.CreateDirectory(loadedFrom);
			string temp = path + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(entries, jsonOptions));
			File.Move(temp, path, true);
		}
	}
}
