// Stand-in for Unity's UnityEngine.PlayerPrefs: a real key store (ints, floats, strings); the host loads it from
// and saves it to a JSON file (key -> number or string).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_Path;

		// For the host: reads the store from a file (a missing file is an empty store); Save writes it back there.
		public static void Load(string path)
		{
			s_Path = path;
			s_Values.Clear();
			if (!File.Exists(path))
				return;
			using var doc = JsonDocument.Parse(File.ReadAllText(path));
			foreach (var p in doc.RootElement.EnumerateObject())
			{
				if (p.Value.ValueKind == JsonValueKind.String)
					s_Values[p.Name] = p.Value.GetString();
				else if (p.Value.ValueKind == JsonValueKind.Number)
				{
					string raw = p.Value.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && p.Value.TryGetInt32(out int i))
						s_Values[p.Name] = i;
					else
						s_Values[p.Name] = (float)p.Value.GetDouble();
				}
			}
		}

		public static void Save()
		{
			if (s_Path == null)
				return;
			using var stream = File.Create(s_Path);
			using var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
			w.WriteStartObject();
			foreach (var kv in s_Values)
			{
				w.WritePropertyName(kv.Key);
				if (kv.Value is int i)
					w.WriteNumberValue(i);
				else if (kv.Value is float f)
				{
					string s = f.ToString("R", CultureInfo.InvariantCulture);
					w.WriteRawValue(s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s);
				}
				else
					w.WriteStringValue((string)kv.Value);
			}
			w.WriteEndObject();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return s_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			s_Values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_Values[key] = value ?? "";
		}

		public static bool HasKey(string key)
		{
			return s_Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			s_Values.Remove(key);
		}

		public static void DeleteAll()
		{
			s_Values.Clear();
		}
	}
}
