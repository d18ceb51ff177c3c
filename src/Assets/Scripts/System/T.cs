using System.Runtime.CompilerServices;
using SimpleJson;
using UnityEngine;

// The game's texts, from the text table Resources/Texts/English.json: {"<category>": {"<key>": "text"}}.
// A text the table lacks is its key with spaces ("BlueSlime" gives "Blue Slime").
public static class T
{
	static JSONObject _table;

	public static string Get(string category, string key)
	{
		if (_table == null)
			_table = JSONObject.Parse(Resources.Load<TextAsset>("Texts/English").text);

		var text = _table.GetObject(category).GetString(key);
		return text.Length == 0 ? key.UpperToSpace() : text;
	}

	public static class UI
	{
		static string get([CallerMemberName] string key = null) { return Get("UI", key); }

		public static string ToTown => get();
		public static string Upgrade => get();
		public static string Option => get();
		public static string Pause => get();
		public static string ChooseSpecies => get();
		public static string ChooseClass => get();
		public static string NotSellItemType => get();
	}

	public static class Message
	{
		static string get([CallerMemberName] string key = null) { return Get("Message", key); }

		public static string NotEnoughGold => get();
		public static string NotEnoughMP => get();
		public static string NotEnoughLevel => get();
		public static string NotEnoughSkillPoint => get();
		public static string AleadyMaxSkillLevel => get();
		public static string InventoryFull => get();
		public static string NoVideoAds => get();
		public static string CanNotEquipThisSlot => get();
		public static string CanNotEquipClass => get();
		public static string CanNotEquipSpecies => get();
		public static string DragDropActiveSkill => get();
		public static string CloudProcessing => get();
		public static string SaveComplete => get();
		public static string LoadComplete => get();
		public static string AccountError => get();
		public static string NetworkError => get();
		public static string VersionError => get();
		public static string UnknownError => get();
		public static string DamagePerStat => get();
		public static string STR => get();
		public static string INT => get();
		public static string DEX => get();
	}
}
