using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

// The levels of the world map, read from Jsons/World:
// {"<level>":{"Map":"<map prefab>","PerfectTime":seconds,"Waves":[["<Unit.Code>",…],…],"Reward":["<Item.Code>:<chance>[:<count>]",…],"Require":"<level>"}}
public static class WorldInfo
{
	public class Waves
	{
		public string mapName;
		public float perfectTime;
		public List<WaveInfo> waves = new List<WaveInfo>();
		public Reward<Item.Code> reward = new Reward<Item.Code>();

		public List<Item.DropChance> getDropItems()
		{
			var list = new List<Item.DropChance>();
			foreach (var wave in waves)
				foreach (var monster in wave.monsters)
					foreach (var drop in UnitInfo.Get(monster).DropItems)
						if (!list.Exists(d => d.Code == drop.Code))
							list.Add(drop);
			return list;
		}

		public Waves Clone()
		{
			var clone = (Waves)MemberwiseClone();
			clone.waves = waves.ConvertAll(w => new WaveInfo { monsters = new List<Unit.Code>(w.monsters) });
			clone.reward = reward.Clone();
			return clone;
		}
	}

	static Dictionary<string, Waves> _levels = new Dictionary<string, Waves>();

	public static void Init()
	{
		_levels.Clear();
		foreach (var it in JSONObject.Parse(Resources.Load<TextAsset>("Jsons/World").text))
		{
			var data = it.Value.Obj;
			var level = new Waves { mapName = data.GetString("Map"), perfectTime = (float)data.GetNumber("PerfectTime") };
			var waves = data.GetArray("Waves");
			for (int i = 0; i < waves.Length; ++i)
			{
				var wave = new WaveInfo();
				var monsters = waves[i].Array;
				for (int j = 0; j < monsters.Length; ++j)
					wave.monsters.Add(monsters[j].Str.TryParse<Unit.Code>());
				level.waves.Add(wave);
			}
			foreach (var reward in data.GetArray<string>("Reward"))
			{
				var values = reward.Split(':');
				level.reward.add(values[0].TryParse<Item.Code>(), values[1].ToFloat(), values.Length > 2 ? values[2].ToInt() : 1);
			}
			_levels[it.Key] = level;
		}
	}

	public static Waves Get(string level)
	{
		return _levels[level];
	}
}
