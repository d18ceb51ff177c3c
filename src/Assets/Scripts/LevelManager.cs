using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

// The best score (0, or 1-3 stars) of each level, and which levels are open.
// Level ids: "N" is N, a hidden level "HN" is HiddenLevel + N. A level opens when the one before
// it (or the level its "Require" names in Jsons/World) has a score.
public static class LevelManager
{
	const string DBKey = "LevelScore";
	const int HiddenLevel = 1000;

	static Dictionary<int, int> _scores = new Dictionary<int, int>();
	static Dictionary<int, int> _require = new Dictionary<int, int>();

	public static int StringToLevel(string name)
	{
		return name.StartsWith("H") ? HiddenLevel + name.Substring(1).ToInt() : name.ToInt();
	}

	public static int GetScore(int level)
	{
		int score;
		return _scores.TryGetValue(level, out score) ? score : 0;
	}

	public static void SetScore(int level, int score)
	{
		if (GetScore(level) < score)
			_scores[level] = score;
	}

	public static bool IsUnlock(int level)
	{
		int require;
		if (_require.TryGetValue(level, out require))
			return 0 < GetScore(require);
		return level <= 1 || 0 < GetScore(level - 1);
	}

	public static void LoadRequire()
	{
		_require.Clear();
		foreach (var level in JSONObject.Parse(Resources.Load<TextAsset>("Jsons/World").text))
		{
			var require = level.Value.Obj.GetString("Require");
			if (!string.IsNullOrEmpty(require))
				_require[StringToLevel(level.Key)] = StringToLevel(require);
		}
	}

	public static void Load()
	{
		_scores.Clear();
		foreach (var pair in DB.Get<string>(DBKey).Split(','))
		{
			var values = pair.Split(':');
			if (values.Length == 2)
				_scores[values[0].ToInt()] = values[1].ToInt();
		}
	}

	public static void Save()
	{
		var list = new List<string>();
		foreach (var score in _scores)
			list.Add(score.Key + ":" + score.Value);
		DB.Set(DBKey, string.Join(",", list));
	}
}
