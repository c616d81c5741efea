// Stands in for UnityEngine.PlayerPrefs: a key/value store kept as JSON in the file
// PlayerPrefs.json under Application.persistentDataPath. It is read on first use (and again when
// that folder changes) and written by Save().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Load(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.Number)
					{
						// Every JSON number is read back with GetInt32, so this store holds only
						// ints and strings, while Unity's PlayerPrefs also keeps floats through
						// SetFloat and GetFloat.
						values[p.Name] = p.Value.GetInt32();
					}
					else
					{
						values[p.Name] = p.Value.GetString();
					}
				}
			}
			return values;
		}

		// Drops what is held in memory (unsaved changes too); the next use reads the file again.
		public static void Reset()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is int)
			{
				return (int)value;
			}
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is string)
			{
				return (string)value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			using (FileStream file = File.Create(s_LoadedFrom))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(file, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in values)
				{
					if (pair.Value is int)
					{
						writer.WriteNumber(pair.Key, (int)pair.Value);
					}
					else
					{
						writer.WriteString(pair.Key, (string)pair.Value);
					}
				}
				writer.WriteEndObject();
			}
		}
	}
}
