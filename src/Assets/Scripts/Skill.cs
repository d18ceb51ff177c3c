/*
 * Builds static skill tables once from two JSON text resources, then answers lookups by class,
 * species and skill code. Init parses ActiveSkill first, into per-skill option sets and price
 * lists. It parses ClassSkill second, because that file's Active entries reuse those option sets.
 * SkillDictionary keeps a list of Info per class, each with a species mask, and its find methods
 * drop entries whose mask lacks the asked species. The int overloads only cast to the enums and
 * forward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJson;
using System.Linq;
using ProtoBuf;

public static class Skill
{

	
	private static bool _inited = false;

	/// <summary>
	/// _inited is set before parsing begins, so a later call never parses again, even if the first
	/// call threw partway.
	/// </summary>
	public static void Init()
	{
		if(_inited)
		{
			return;
		}
		_inited = true;
		
		TextAsset data = Resources.Load<TextAsset>("Jsons/ActiveSkill");
		JSONObject json = JSONObject.Parse(data.text);
		
		foreach(KeyValuePair<string,JSONValue> pair in json)
		{
			parseActiveSkill(pair);
		}
		
		
		// This must run after the ActiveSkill loop, because Active entries here look codes up in
		// _activeSkill.
		data = Resources.Load<TextAsset>("Jsons/ClassSkill");
		json = JSONObject.Parse(data.text);
		
		foreach(KeyValuePair<string,JSONValue> pair in json)
		{
			parseClassSkill(pair);
		}

		// Dictionary.Add throws on a key that is already present, so this block relies on the
		// _inited guard to run only once.
		_hideSkillOption.Add(global::Option.UpgradeChance, true);
		_hideSkillOption.Add(global::Option.UpgradePrice, true);
		_hideSkillOption.Add(global::Option.Range, true);
		_hideSkillOption.Add(global::Option.Radius, true);
		_hideSkillOption.Add(global::Option.RequireMP, true);
		_hideSkillOption.Add(global::Option.CoolDown, true);
		_hideSkillOption.Add(global::Option.SplashDamage, true);
		
	}



	/// <summary>
	/// Each top-level key is a skill code, except "UpgradePrice", which holds named price lists
	/// that GetPrice looks up. Inside a skill, each member names an Option whose value is an array
	/// of strings. For example, ["10","2"] gives base 10 and 2 per level, and a one-element array
	/// gives 0 per level.
	/// </summary>
	private static void parseActiveSkill(KeyValuePair<string,JSONValue> pair)
	{
		if( pair.Key.Equals("UpgradePrice"))
		{
			foreach(var price in pair.Value.Obj)
			{
				_skillPrice.Add( price.Key , pair.Value.Obj.GetList<int>(price.Key) );
			}
			return;
		}


		// A key that parses to None is logged and skipped.
		Skill.Code code = pair.Key.TryParse<Skill.Code>();
		if(code== Skill.Code.None)
		{
			Log.Error("Could not parse :" + pair.Key ); 
			return;
		}
		ActiveInfo info = new ActiveInfo();

		foreach(var format in pair.Value.Obj)
		{

			global::Option option = format.Key.TryParse<global::Option>();
			if( option == global::Option.None)
			{
				Log.Error("Could not find skill option : " + format.Key);continue;
			}

		
			
			// code and maxLevel are set only inside this loop. A skill whose options all fail to
			// parse is therefore still added, with both left at their defaults.
			info.code = code;
			info.maxLevel = 20;

			float value = format.Value.Array[0].Str.ToFloat();
			float valuePerLevel = format.Value.Array.Length >= 2 ?  format.Value.Array[1].Str.ToFloat() : 0;

			info.addOption( option ,  value , valuePerLevel);
		}

		_activeSkill.Add (code, info);
	}

	/// <summary>
	/// Each key must contain a '.' separating the class name from a section. The section is
	/// compared case-sensitively with "Passive" and "Active", and any other section is ignored.
	/// </summary>
	private static void parseClassSkill(KeyValuePair<string,JSONValue> pair)
	{
		// jsonText = abc.passive
		
		string[] separated = pair.Key.Split(new char[]{'.'});
		Unit.Class Class = separated[0].TryParse<Unit.Class>();
		
		
		if(Class == Unit.Class.None)
		{
			Log.Error("Could not find class : " + pair.Key);
			return;
		}
		
		
		string type = separated[1];
		
		foreach(var info in pair.Value.Obj)
		{
			Skill.Code code = info.Key.TryParse<Skill.Code>();
			if( code == Skill.Code.None)
			{
				Log.Error("Could not find skill : " + info.Key ); continue;
			}
			
			JSONObject obj =  info.Value.Obj;
			
			if(type.Equals("Passive"))
			{
				// A passive entry is an object holding MaxLevel, RequireSpecies, BaseValue and
				// "Value/Level". It is stored with default level 0 and a single option keyed None.
				// An empty RequireSpecies list makes it available to every species.
				_characterSkill.add(Class, code, Skill.Type.Passive , 0 , obj.Get<int>("MaxLevel"), obj.GetList<Unit.Species>("RequireSpecies").ToArray())
					.addOption(global::Option.None, obj.Get<float>("BaseValue") 
					                   , obj.Get<float>("Value/Level")
					                   );
				
			}
			else if(type.Equals("Active"))
			{
				
				if(_activeSkill.ContainsKey(code) == false)
				{
					Log.Error("Could not find active skill : " + code);
					continue;
				}
				
				
				// The Info is given the same Options object as the ActiveInfo, not a copy, so both
				// see any change made to either.
				Options  options = _activeSkill[code].options;
				
				
				// The entry's value is a level string, and the max level is fixed at 20.
				int level = info.Value.Str.ToInt();
				
				
				_characterSkill.add(Class, code, Skill.Type.Active, level, 20, new Unit.Species[0] ).options = options; 
				
				// A skill whose level is above 0 joins the class's DefaultSkills, which
				// CreateCharacter sets to level 1 and equips in order.
				if(level > 0 )
					UnitInfo.GetData(Class).DefaultSkills.Add(code);
				
				
			}
		}
	}



	public static int GetMaxSkillLevel(this CharacterData character, Skill.Code code)
	{
		return GetMaxLevel(character.Class, character.Species, code);
	}

	public static int GetMaxLevel(int Class, int species, Skill.Code code)
	{
		return GetMaxLevel((Unit.Class)Class, (Unit.Species)species, code);
	}

	public static int GetMaxLevel(Unit.Class Class, Unit.Species species, Skill.Code code)
	{
		Info info = _characterSkill.find(Class, species, code);
		if(info == null)
			return 0;

		return info.maxLevel;
	}

	public static int GetPrice(int Class, int species, Skill.Code code, int level = 1)
	{
		return GetPrice((Unit.Class)Class, (Unit.Species)species, code, level);
	}

	/// <summary>
	/// Example: an UpgradePrice base value of 2 selects the key "Gold2", and level 3 reads the
	/// third entry of that list. Levels below 1 are clamped to 1, and the level must not exceed the
	/// list's length.
	/// </summary>
	public static int GetPrice(Unit.Class Class, Unit.Species species, Skill.Code code, int level = 1)
	{
		level = Mathf.Max(level, 1);

		Info info = _characterSkill.find(Class, species, code);
		// Passive entries built by parseClassSkill carry only an Option.None entry, so they price
		// at 0 here.
		if (info == null || info[global::Option.UpgradePrice] == null)
			return 0;
		int priceGrade = (int)info[global::Option.UpgradePrice].baseValue;

		if(priceGrade > 0)
		{
			string key = "Gold" + priceGrade;
			if(_skillPrice.ContainsKey(key))
				return _skillPrice[key][level - 1];
		}

		return 0;
	}

	public static float GetValue(int Class, int species, Skill.Code code, int level)
	{
		return GetValue((Unit.Class)Class, (Unit.Species)species, code, level);
	}

	/// <summary>
	/// The result is the first option's valuePerLevel times level, and the base value is not added.
	/// For example, 1.5 per level at level 4 gives 6. For a nonzero level the skill must exist for
	/// the class and species (see Has), or the option lookup is null.
	/// </summary>
	public static float GetValue(Unit.Class Class, Unit.Species species, Skill.Code code, int level)
	{
		if(level == 0)
			return 0;

		return _characterSkill[Class, species, code, level];
	}

	public static bool Has(int Class, int species, Skill.Code code)
	{
		return Has((Unit.Class)Class, (Unit.Species)species, code);
	}

	public static bool Has(Unit.Class Class, Unit.Species species, Skill.Code code)
	{
		return _characterSkill.contains(Class, species, code);
	}

	public static Info GetData(int Class, int species, Skill.Code code)
	{
		return GetData((Unit.Class)Class, (Unit.Species)species, code);
	}

	public static Info GetData(Unit.Class Class, Unit.Species species, Skill.Code code)
	{
		return _characterSkill.find(Class, species, code);
	}

	public static List<Info> GetSkills(int Class, int species, Skill.Type type)
	{
		return GetSkills((Unit.Class)Class, (Unit.Species)species, type);
	}

	/// <summary>
	/// Returns null for an unknown class. Otherwise it returns the cached list itself, so a caller
	/// that changes it changes later results too.
	/// </summary>
	public static List<Info> GetSkills(Unit.Class Class, Unit.Species species, Skill.Type type)
	{
		return _characterSkill.find(Class, species, type);
	}

	public static bool IsHideOption(global::Option option)
	{
		return _hideSkillOption.ContainsKey(option);
	}






	/// <summary>
	/// Price lists keyed by name, such as "Gold2", and indexed by level minus one.
	/// </summary>
	private static Dictionary<string, List<int>> _skillPrice = new Dictionary<string, List<int>>();
	private static Dictionary<Skill.Code, ActiveInfo> _activeSkill = new Dictionary<Skill.Code, ActiveInfo>();
	private static SkillDictionary _characterSkill = new SkillDictionary();
	/// <summary>
	/// Used as a set, and its bool values are never read.
	/// </summary>
	private static Dictionary<global::Option,bool> _hideSkillOption = new Dictionary<global::Option, bool>();
	
	
	public class ActiveInfo
	{
		public Skill.Code code;
		public int maxLevel;
		public Options options = new Options();
		
		
		public Options addOption(global::Option option, float value, float valuePerLevel)
		{
			return options.addOption(option, value, valuePerLevel);
		}
	}
	
	public class Info
	{
		public Skill.Code code;
		public MaskBit mask;
		public Skill.Type type;
		public int maxLevel;
		public int defaultLevel;
		public Options options = new Options();
		
		/// <summary>
		/// For passives, these are the values of their single None option.
		/// </summary>
		public float baseValue { get {  return options.Count <= 0 ? 0 : options[0].baseValue ; } }
		public float valuePerLevel { get { return options.Count <= 0 ? 0 : options[0].valuePerLevel         ; } }
		
		public Options addOption(global::Option option, float value, float valuePerLevel)
		{
			return options.addOption(option, value, valuePerLevel);
		}
		
		public Option this[global::Option option]
		{
			get { return options[option]; }
		}
	}
	
	public class Option
	{
		public global::Option option;
		public float baseValue;
		public float valuePerLevel;
		
		
		
		public Options options = new Options();
		
		public Options addOption(global::Option option , float value , float valuePerLevel)
		{
			return options.addOption(option, value, valuePerLevel);
		}
	}
	
	
	public class Options
	{
		public List<Option> options = new List<Option>();
		
		public Options(){}
		
		/// <summary>
		/// Looks for an existing entry with the same option and overwrites its values in place,
		/// keeping its position. Otherwise it appends a new entry. It returns this so calls can be
		/// chained.
		/// </summary>
		public Options addOption(global::Option option , float value , float valuePerLevel)
		{
			Option findoption = options.Find(delegate(Option x) {
				return (x.option == option);
			});
			
			if( findoption == null)
			{
				findoption = new Option();
				options.Add(findoption);
			}
			
			findoption.option = option;
			findoption.baseValue = value;
			findoption.valuePerLevel = valuePerLevel;
			
			return this;
		}
		
		/// <summary>
		/// The index is a position in insertion order, and a position at or past Count gives null.
		/// </summary>
		public Option this[int levelIndex]
		{
			get
			{
				if( options.Count <= levelIndex)
					return null;
				
				return options[levelIndex];
			}
		}
		
		
		public Option this[global::Option option]
		{
			get { return options.Find(delegate(Option x) { return option == x.option ; }); }
		}
		
		public int Count
		{
			get { return options.Count; }
		}
		
		
	}
	
	
	/// <summary>
	/// Keeps one Info list per class. _cache memoizes type queries under "Class_Species_Type" keys.
	/// add does not touch _cache, so a list returned before a later add will not include the added
	/// skill.
	/// </summary>
	internal class SkillDictionary
	{
		private Dictionary<Unit.Class, List<Info>> _dic = new Dictionary<Unit.Class, List<Info>>();
		private Dictionary<string, List<Info>> _cache = new Dictionary<string, List<Skill.Info>>();
		
		public SkillDictionary(){}
		
		internal float this[Unit.Class Class , Unit.Species species , Skill.Code code , int level ]
		{
			// This is the same product as in GetValue, with the base value ignored.
			get { return this[Class, species, code].valuePerLevel * level  ; }
		}
		
		internal Option this[Unit.Class Class , Unit.Species species , Skill.Code code]
		{
			get	{ 
				Info info = find(Class,species,code);
				if(info!= null)
					return info.options[0]; 
				
				return null;
			}
		}
	    /// <summary>
	    /// Performs the same lookup with species and class given in the opposite order.
	    /// </summary>
	    internal Option this[Unit.Species species, Unit.Class Class , Skill.Code code]
        {
            get { return this[Class, species, code]; }
		}

		internal bool contains(int Class , int species , int skillCode){
			return contains((Unit.Class)Class , (Unit.Species)species , (Skill.Code)skillCode );
		}

		internal bool contains(Unit.Class Class , Unit.Species species , Skill.Code code){
			return !(find(Class, species, code)==null);
		}

		internal bool contains(int Class){
			return contains((Unit.Class)Class );
		}

		internal bool contains(Unit.Class Class){
			return _dic.ContainsKey(Class);
		}


	
		/// <summary>
		/// A code already present for the class is logged, and the existing Info is returned
		/// unchanged, keeping its type, levels, mask and options.
		/// </summary>
		internal Info add(Unit.Class Class , Skill.Code code  , Skill.Type type , int defaultLevel ,int maxLevel ,   params  Unit.Species[] requires)
		{
			if(_dic.ContainsKey(Class)==false)
				_dic.Add( Class , new List<Info>());
			
			List<Info> skillList = _dic[Class];
			
			
			if( skillList.Find( delegate(Info x) { return x.code == code; })!=null)
			{
				Log.Error("Aleady defined " + Class + "'s  skill : " + code);
				return skillList.Find( delegate(Info x) { return x.code == code; });
			}
			
			Info info = new Info();
			
			
			info.code = code;
			info.maxLevel = maxLevel;
			info.defaultLevel = defaultLevel;
			info.type = type;
			
			
			// With no species given, every Unit.Species value's mask is added into info.mask.
			if(requires == null || requires.Length == 0)
			{
				foreach(Unit.Species species in System.Enum.GetValues(typeof(Unit.Species)))
				{
					info.mask += UnitInfo.GetMask(species);
				}
			}
			else
			{
				for( int i = 0 ; i < requires.Length ; i++)
				{
					info.mask += UnitInfo.GetMask(requires[i]);
				}
			}
			
            skillList.Add(info);
			
			return info;
		}
		


		internal Info find(Unit.Class Class , Unit.Species species , Skill.Code code)
		{
			if(_dic.ContainsKey(Class)==false)
				return null;
			
			List<Info> skillList = _dic[Class];
			
			Info skillInfo = skillList.Find( delegate(Info x) { return x.code == code; }) ;
			
			if( skillInfo == null)
				return null;
			
			// A skill found by code but whose mask lacks this species counts as missing.
			if(skillInfo.mask[UnitInfo.GetMask(species)])
				return skillInfo;
			
			return null;
		}
		
		internal List<Info> find(Unit.Class Class, Unit.Species species , Skill.Type type)
		{
			if(_dic.ContainsKey(Class)==false)
				return null;


			string key = Class.ToString() + "_" + species.ToString() + "_" + type.ToString();

			if(_cache.ContainsKey(key))
				return _cache[key];

			List<Info> retList = new List<Info>();
			
			List<Info> skillList = _dic[Class];
			for( int i = 0 ; i < skillList.Count  ; i++)
			{
				if(skillList[i].type == type 
				   && skillList[i].mask[UnitInfo.GetMask(species)]
				   )
				{
                        retList.Add(skillList[i]);   
				}
			}

			// Empty results are cached too, so a repeated miss skips the scan.
			_cache.Add(key , retList);

			return retList;
		}
	}



    /// <summary>
    /// Saved character data stores skill levels keyed by (int)code, so renumbering an existing
    /// member changes which skill the saved levels refer to. Character.ResetPassiveSkill treats
    /// every value below 10000 as passive.
    /// </summary>
    [ProtoContract]
    public enum Code
    {
        [ProtoEnum]
        None ,

        // 패시브
        [ProtoEnum]
        HP = 1,
        [ProtoEnum]
        MP,
        [ProtoEnum]
        Soul,
        [ProtoEnum]
        HPRecovery,
        [ProtoEnum]
        MPRecovery,
        [ProtoEnum]
        SoulRecovery,
        [ProtoEnum]
        BonusGold,
        [ProtoEnum]
        BonusExp,
        [ProtoEnum]
        ReduceCoolDown,
        [ProtoEnum]
        Defense,
        [ProtoEnum]
        Speed,
        [ProtoEnum]
        Jump,
        [ProtoEnum]
        Dodge,
        [ProtoEnum]
        AttackSpeed,
        [ProtoEnum]
        Piercing,
        [ProtoEnum]
        Critical,
        [ProtoEnum]
        Damage,
        [ProtoEnum]
        FinalAttack,

        [ProtoEnum]
        ReloadSpeed = 100,
        [ProtoEnum]
        AutoReload,
        [ProtoEnum]
        Aim,
        [ProtoEnum]
        GunDamage,
        [ProtoEnum]
        HeadShotDamage,
        [ProtoEnum]
        PistolMastery,
        [ProtoEnum]
        RifleMastery,

        // Archer
        [ProtoEnum]
        DoubleShot = 201,
        [ProtoEnum]
        Quiver,
        [ProtoEnum]
        BowMastery,

        [ProtoEnum]
        StaffMastery = 300,
        [ProtoEnum]
        ManaMastery,
        [ProtoEnum]
        FireMastery,
        [ProtoEnum]
        ColdMastery,
        [ProtoEnum]
        LightningMastery,
        [ProtoEnum]
        PoisonMastery,

        [ProtoEnum]
        SwordMastery = 400,

        [ProtoEnum]
        ShurikenMastery = 500,
        [ProtoEnum]
        ShurikenBelt,
        [ProtoEnum]
        ShurikenReload,
        [ProtoEnum]
        Bleeding,

        // Action Skill
        [ProtoEnum]
        VerticalMine = 10000,
        [ProtoEnum]
        HorizonMine,
        [ProtoEnum]
        MiniGunTrap,
        [ProtoEnum]
        Meteor,
        [ProtoEnum]
        ThunderStorm,
        [ProtoEnum]
        IceStorm,
        [ProtoEnum]
        MultipleShot,
        [ProtoEnum]
        ArrowRain,
        [ProtoEnum]
        PowerShot,
        [ProtoEnum]
        ShadowPartner,
        [ProtoEnum]
        Haste,
        [ProtoEnum]
        Invisible,
        [ProtoEnum]
        MagicArmor,


    }


    public enum Type
    {
        None,
        Passive,
        Active,
    }

}
