// Stand-in for UnityEngine (Unity is not here): PlayerPrefs, kept as PlayerPrefs.json in the data folder (GAME_DATA_DIR), written at each change, read again on Engine.Reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store S { get { if (store == null) Load(); return store; } }

		internal static void Reset() { store = null; }

		static void Load()
		{
			store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(S)); }

		public static int GetInt(string key, int defaultValue = 0) { return S.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return S.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); S.Ints[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); S.Strings[key] = value; Save(); }
		public static void DeleteKey(string key) { S.Ints.Remove(key); S.Strings.Remove(key); Save(); }
	}
}
