using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.Json;

// The key/value store of the whole save, kept as a file in the data folder.
public static class DB
{
	public static string PlayTimeKey = "PlayTime";

	static Dictionary<string, string> _data = new Dictionary<string, string>();
	static Dictionary<string, string> _saved = new Dictionary<string, string>();

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "db.json"); } }

	public static void Open()
	{
		_saved = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		_data = new Dictionary<string, string>(_saved);
	}

	public static void Set(string key, object value)
	{
		_data[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static T Get<T>(string key)
	{
		string value;
		if (!_data.TryGetValue(key, out value) || value == null)
			return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
		return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void Save()
	{
		_saved = new Dictionary<string, string>(_data);
		write();
	}

	public static void Save(string key)
	{
		string value;
		if (_data.TryGetValue(key, out value))
			_saved[key] = value;
		else
			_saved.Remove(key);
		write();
	}

	static void write()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, JsonSerializer.Serialize(_saved));
	}

	public static long PlayTime
	{
		get { return Get<long>(PlayTimeKey); }
		set { Set(PlayTimeKey, value); Save(PlayTimeKey); }
	}

	public static string ToBase64URL()
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(_data))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	public static void SetBase64URL(string data)
	{
		data = data.Replace('-', '+').Replace('_', '/');
		data = data.PadRight(data.Length + (4 - data.Length % 4) % 4, '=');
		_data = JsonSerializer.Deserialize<Dictionary<string, string>>(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
		Save();
	}
}
