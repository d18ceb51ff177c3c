// Stand-in for SimpleJson (the JSON reader the game parses its tables with): JSONObject, JSONValue, JSONArray, read through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJson
{
	// A JSON object; a missing key reads as 0, "", the enum's default, an empty object, array or list.
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly JsonElement e;

		public JSONObject(JsonElement e) { this.e = e; }

		public static JSONObject Parse(string text)
		{
			using (var doc = JsonDocument.Parse(text.TrimStart('\uFEFF'), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return new JSONObject(doc.RootElement.Clone());
		}

		JSONValue find(string key)
		{
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) ? new JSONValue(v) : new JSONValue(default);
		}

		public JSONObject GetObject(string key) { return find(key).Obj; }
		public string GetString(string key) { return find(key).Str; }
		public double GetNumber(string key) { return find(key).To<double>(); }
		public JSONArray GetArray(string key) { return find(key).Array; }
		public T Get<T>(string key) { return find(key).To<T>(); }
		public T[] GetArray<T>(string key) { var a = GetArray(key); return Enumerable.Range(0, a.Length).Select(i => a[i].To<T>()).ToArray(); }
		public List<T> GetList<T>(string key) { return new List<T>(GetArray<T>(key)); }

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			if (e.ValueKind != JsonValueKind.Object)
				yield break;
			foreach (var p in e.EnumerateObject())
				yield return new KeyValuePair<string, JSONValue>(p.Name, new JSONValue(p.Value));
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class JSONValue
	{
		readonly JsonElement e;

		public JSONValue(JsonElement e) { this.e = e; }

		public JSONObject Obj { get { return new JSONObject(e); } }
		public JSONArray Array { get { return new JSONArray(e); } }
		// A number's or boolean's text too; "" when missing or null.
		public string Str
		{
			get
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Undefined:
					case JsonValueKind.Null: return string.Empty;
					default: return e.GetRawText();
				}
			}
		}

		// int, float, string, or an enum by name; what can't be read gives the default.
		public T To<T>()
		{
			var s = Str.Trim();
			var t = typeof(T);
			if (t == typeof(string))
				return (T)(object)Str;
			if (t.IsEnum)
				return Enum.TryParse(t, s, out var v) ? (T)v : default(T);
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (T)Convert.ChangeType(d, t, CultureInfo.InvariantCulture) : default(T);
		}
	}

	public class JSONArray
	{
		readonly JsonElement e;

		public JSONArray(JsonElement e) { this.e = e; }

		public int Length { get { return e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0; } }
		public JSONValue this[int index] { get { return new JSONValue(e[index]); } }
	}
}
