/*
 * Holds a static item catalog that is built from JSON text resources and then queried by item
 * code. Init runs once: it loads the named upgrade price and chance tables first, then the base
 * item definitions, and then the per-category option files. The base item pass checks items
 * against the upgrade tables, and the option pass writes into the entries that the base pass
 * created, so this order matters. Lookups then run through GetData, which keeps one cached entry,
 * and through GetOptions. Shop lists are cached per shop, class and slot, and drop lists are
 * cached per level, unit type and element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SimpleJson;
using System;

public class Item : MonoBehaviour
{
  /// <summary>
  /// Stack is 1 and the weapon types start at 10, so the values 2 to 9 are unused.
  /// </summary>
  public enum Type
  {
    None,
    Stack,
    Rifle = 10,
    Sword,
    Pistol,
    ShotGun,
    Bow,
    Staff,
    Wand,
    Shuriken,
  }

	public enum Slot
	{
		None,
		Weapon,
		SecondWeapon,
    Helmet,
    Boots,
    Ring,
    RightRing,
    LeftRing,
    Pet,
    Amulet,
	}

  public enum Grade
  {
    None,
    Common,
    Unique,
    Legendary,
    Epic,
  };

	/// <summary>
	/// Codes are grouped in numeric ranges by category. The suffixed codes take the values right
	/// after their base code, and Name and SpriteName cut the text at the first '_' so that these
	/// variants share the base code's key.
	/// </summary>
	public enum Code
	{
		None,
    Hand,
    Gold,
// Gun
    USP = 100,
    UZI,
    DesertEagle,
    MP5,
    AK47,
    P90,
    ShotGun,
    M4A1,
    AWP,
    MiniGun,
    FlameShot,
    Bazooka,
    // Gun upgraded
    UZI_U,
    ShotGun_U,
    P90_U,

// Sword
    ShortSword = 200,
		
// Bow
    WoodenBow = 300,
    ShortBow = 305,
    LongBow = 310,
    LongBow_U = 311,
    LeafBow = 315,
    BoneBow = 320,
    ThornBow = 325,
    HeartBow = 330,
    HeartBow_U = 331,
    PoisonBow = 335,
    PoisonBow_U = 336,
    FrozenBow = 340,
    FlameBow = 345,
    WingsBow = 350,
		
// Staff
    WoodenStaff = 400,
    LeafStaff = 405,
    LeafStaff_U = 406,
    MagicalStaff = 410,
    MagicalStaff_U = 411,
    SapphireWand = 415,
    SapphireWand_U = 416,
    TopazWand = 420,
    RubyWand = 425,
    TwinkleWand = 430,
    TwinkleWand_U = 431,
    KongmingFan = 435,
    RedKongmingFan = 440,
    BlackWings = 445,
    WizardryStaff = 450,

// Shuriken
    Shuriken = 500,
    EightShuriken,
    SnowBall,
    ThrowingKnife,
    PentagonShuriken,
    HexaShuriken,
    Icicle,
    DarkShuriken,
    CurvedShuriken,
    KukriShuriken,
    EightShuriken_U,
    Icicle_U,
    ThrowingKnife_U,

// Ring
    FireRing = 10000,
    FireRing_U,
    FireRing_L,
    FireRing_E,
    SlimeRing = 10005,
    SlimeRing_U,
    SlimeRing_L,
    SlimeRing_E,
    ZombieRing = 10010,
    ZombieRing_U,
    ZombieRing_L,
    ZombieRing_E,
    ExpBook = 10015,
    ExpBook_U,
    ExpBook_L,
    ExpBook_E,
		Bracelet = 10020,
		Bracelet_U,
		Bracelet_L,
		Bracelet_E,
    PistolBullet = 10025,
    RifleBullet = 10030, 
    HeartRing = 10035,
    ManaRing = 10040,
		BronzeRing = 10045,
		SilverRing = 10050,
		GoldRing = 10055,
		RecoveryRing = 10060,
    SparkRing = 10065,  SparkRing_U,  SparkRing_L,  SparkRing_E,
    IceRing = 10070,  IceRing_U,  IceRing_L,  IceRing_E,

// Boots
    LeatherBoots = 11000,   LeatherBoots_U,   LeatherBoots_L,   LeatherBoots_E ,
    IronBoots = 11005,  IronBoots_U,  IronBoots_L,  IronBoots_E,
    AliveBoots = 11010,   AliveBoots_U,   AliveBoots_L,   AliveBoots_E,
    SteelBoots = 11015,   SteelBoots_U,   SteelBoots_L,   SteelBoots_E,
    FeatherBoots = 11020,   FeatherBoots_U,   FeatherBoots_L,   FeatherBoots_E,
    HoodBoots = 11025,  HoodBoots_U,  HoodBoots_L,  HoodBoots_E,
    ElfBoots = 11030,   ElfBoots_U,   ElfBoots_L,   ElfBoots_E,
    MagicShoes = 11035,  MagicShoes_U,  MagicShoes_L,  MagicShoes_E,

// Helmet
    Beanie = 12000,    Beanie_U,    Beanie_L,    Beanie_E,
    LeatherHat = 12005,    LeatherHat_U,    LeatherHat_L,    LeatherHat_E,
    IronHat = 12010,    IronHat_U,    IronHat_L,    IronHat_E,
    IronHelmet = 12015,    IronHelmet_U,    IronHelmet_L,    IronHelmet_E,
    SteelHelmet = 12020,    SteelHelmet_U,    SteelHelmet_L,    SteelHelmet_E,
    MagicHat = 12025,    MagicHat_U,    MagicHat_L,    MagicHat_E,
    Circlet = 12030,    Circlet_U,    Circlet_L,    Circlet_E,
    Hood = 12035, Hood_U, Hood_L, Hood_E,

// Amulet
    PowerAmulet = 13000,    PowerAmulet_U,    PowerAmulet_L,    PowerAmulet_E,
    TwinkleAmulet = 13005,    TwinkleAmulet_U,    TwinkleAmulet_L,    TwinkleAmulet_E,
    SkullAmulet = 13010,    SkullAmulet_U,    SkullAmulet_L,    SkullAmulet_E,
    RubyAmulet = 13015,    RubyAmulet_U,    RubyAmulet_L,    RubyAmulet_E,
    SapphireAmulet = 13020,    SapphireAmulet_U,    SapphireAmulet_L,    SapphireAmulet_E,
    TopazAmulet = 13025,    TopazAmulet_U,    TopazAmulet_L,    TopazAmulet_E,
    BoneAmulet = 13030,    BoneAmulet_U,    BoneAmulet_L,    BoneAmulet_E,
    HeartAmulet = 13035,    HeartAmulet_U,    HeartAmulet_L,    HeartAmulet_E,
    ShellAmulet = 13040,    ShellAmulet_U,    ShellAmulet_L,    ShellAmulet_E,
    GoldenNecklace = 13045,    GoldenNecklace_U,    GoldenNecklace_L,    GoldenNecklace_E,
    LeafAmulet = 13050,    LeafAmulet_U,    LeafAmulet_L,    LeafAmulet_E,

// Pet
		SlimePet = 20000,
		SlimeKingPet,
		PigBeePet,
		CrowPet,
		FirePet,
		DevilPet,
		ShibaInuPet, 
		ZombieKingPet, 
		SkeletonKingPet,
    CatPet,
	}

  public class GradeColor
  {
    public static Color Common = Color.white;
    /// <summary>
    /// Each hex byte is divided by 255 to get a colour channel between 0 and 1.
    /// </summary>
    public static Color Unique = new Color( 0xF4 / 255f, 0xD2 / 255f, 0x16 / 255f );
    public static Color Legendary = new Color( 0xFA / 255f, 0x14 / 255f, 0xFD / 255f );
    public static Color Epic = new Color( 1f, 0x2F / 255f, 0x2F / 255f );
  }

  /// <summary>
  /// Remembers the last Data found by GetData, so repeated lookups of the same code skip the
  /// dictionary. It holds a single entry and is replaced on each miss that finds an item.
  /// </summary>
  private static Data cache;
  /// <summary>
  /// Returns null for an unknown code and leaves the cache unchanged.
  /// </summary>
  public static Data GetData( Item.Code code )
  {
    var data = cache;
    if (data != null && data.Code == code)
      return data;

    if (_datas.ContainsKey(code))
    {
      cache = _datas[code];
      return _datas[code];
    }
		return null;
	}

  /// <summary>
  /// Clamps the level into the range 1 to MaxLevel before reading. For example, with MaxLevel 5 a
  /// request for level 8 logs a warning, becomes level 5 and reads options key 4. A request for
  /// level 0 reads level 1.
  /// </summary>
  public static Options GetOptions( Item.Code code, int level )
  {
    var data = GetData( code );
    if (data == null) {
      Log.Error( "Could not find itemInfo : " + code );
      return null;
    }

    if (level <= 0)
      level = 1;

    if (data.MaxLevel < level)
    {
      Log.Warning( "Please check item's level :" + code + "," + level );
      level = data.MaxLevel;
    }

    if (data[ level ] == null)
    {
      Log.Warning( "Did not define item's level :" + code + "," + level );
      return null;
    }
    return data[ level ];
  }

  /// <summary>
  /// The returned list is the cached instance itself, so every caller for the same shop, class and
  /// slot gets the same object. Only class is checked here; species is not.
  /// </summary>
  public static List<Data> GetShopItemsForClass( string shopName, Unit.Class Class, Slot slotType )
  {
    var key = (shopName, Class);
    if (_cacheDataForClass.ContainsKey( key ) && _cacheDataForClass[ key ].ContainsKey( slotType ))
      return _cacheDataForClass[ key ][ slotType ];

    if (!_cacheDataForClass.ContainsKey( key ))
      _cacheDataForClass.Add( key, new Dictionary<Slot, List<Data>>() );

    // The list is stored in the cache before it is filled, so a combination with no matching items
    // still caches an empty list.
    var list = new List<Data>();
    _cacheDataForClass[ key ].Add( slotType, list );

    foreach (var item in _datas)
    {
      var data = item.Value;
      // The shop name has to match exactly, so items with an empty shop name never appear in any
      // shop.
      if (!shopName.Equals( data.shopName ))
        continue;

      if (data.Slot == slotType && data.canEquip(Class))
      {
        list.Add( data );
      }
    }
    return list;
  }

  /// <summary>
  /// Clears only the shop lists. The GetData cache and the per-level drop cache are left as they
  /// are.
  /// </summary>
  public static void ClearCached()
  {
    _cacheDataForClass.Clear();
  }

	public static void Init()
	{
    // The flag is set before any resource is loaded, so a second call returns at once even if the
    // first call failed partway.
    if (_inited)
      return;

    _inited = true;
    TextAsset asset = Resources.Load<TextAsset>("Jsons/Item.Upgrade");
    // The upgrade resource holds four tables. Each one maps a table name to a list of values, and
    // prices and chances each come in a 5 variant and a 9 variant.
    parseUpgradePrice(SimpleJson.JSONObject.Parse(asset.text).GetObject("UpgradePrice5"), _upgrade5Price);
    parseUpgradePrice(SimpleJson.JSONObject.Parse(asset.text).GetObject("UpgradePrice9"), _upgrade9Price);
    parseUpgradeChance(SimpleJson.JSONObject.Parse(asset.text).GetObject("UpgradeChance5"), _upgrade5Chance);
    parseUpgradeChance(SimpleJson.JSONObject.Parse(asset.text).GetObject("UpgradeChance9"), _upgrade9Chance);

    asset = Resources.Load<TextAsset>("Jsons/Item");
    var root = SimpleJson.JSONObject.Parse(asset.text).GetObject("Item");
    foreach (var item in root)
    {
      var json = item.Value.Obj;
      var key = item.Key.TryParse<Code>();
      if (_datas.ContainsKey(key))
      {
        Log.Text( "Aleady define this item :" + key );
      }
      _datas.Add( key, new Data());
      var data = _datas[key];

      data.Code = key;
      data.name = json.Get<string>(Key.Name);
      data.Description = json.Get<string>(Key.Description);
      data.Slot = json.Get<Slot>( Key.Slot );
      data.Grade = json.Get<Grade>( Key.Grade );
      data.Type = json.Get<Type>( Key.Type );
      data.RequireLevel = json.Get<int>( Key.RequireLevel );
      data.Price = json.Get<int>(Key.Price);
      data.shopName = json.Get<string>(Key.ShopName);
      data.Element = json.Get<Element>( Key.Element );
      data.UpgradePrice = json.Get<string>( Key.UpgradePrice );
      data.UpgradeChance = json.Get<string>( Key.UpgradeChance );

      // An item that names an upgrade table has to find that name in both the 5 and the 9 table.
      // If it doesn't, only an error is logged and the item still loads, but GetUpgradePrice would
      // then fail on the missing key.
      if (!string.IsNullOrEmpty( data.UpgradePrice ) && (!_upgrade5Price.ContainsKey( data.UpgradePrice ) || !_upgrade9Price.ContainsKey( data.UpgradePrice )))
      {
        Log.Error( "Could not find UpgradePrice : " + data.Code );
      }

      if (!string.IsNullOrEmpty( data.UpgradeChance ) && (!_upgrade5Chance.ContainsKey( data.UpgradeChance ) || !_upgrade9Chance.ContainsKey( data.UpgradeChance )))
      {
        Log.Error( "Could not find UpgradeChance : " + data.Code );
      }

      // A token with a leading '!' removes that class or species from the mask, and any other
      // token adds it. Tokens are applied in order, and a removal only clears bits that are
      // already set. So ["A","B","!B"] leaves only A, while ["!A"] alone leaves the mask at 0,
      // which canEquip treats as no restriction.
      var tokenClass = json.GetArray<string>( Key.Class );
      var tokenSpecies = json.GetArray<string>( Key.Species );

      for (int index = 0; index < tokenClass.Length; index++)
      {
        if (tokenClass[index][0] == '!')
          data.removeEquipMask( tokenClass[index].Replace("!", string.Empty).TryParse<Unit.Class>() );
        else
          data.addEquipMask( tokenClass[index].TryParse<Unit.Class>() );
      }
      for (int index = 0; index < tokenSpecies.Length; index++)
      {
        if (tokenSpecies[index][0] == '!')
          data.removeEquipMask( tokenSpecies[index].Replace("!", string.Empty).TryParse<Unit.Species>() );
        else
          data.addEquipMask( tokenSpecies[index].TryParse<Unit.Species>() );
      }

      var dropLevel = json.Get<int>( Key.DropLevel );
      // Only items with no shop name and a positive drop level go into the drop table.
      if (string.IsNullOrEmpty( data.shopName ) && 0 < dropLevel)
      {
        var dropInfo = new DropInfo();
        dropInfo.code = key;
        dropInfo.level = dropLevel;
        // Grade 0 is Grade.None, so ungraded items get the Common rarity of 40. The weights drop
        // by 10 per grade, down to 10 for Epic.
        if (data.Grade == Grade.Common || data.Grade == 0)
          data.Rarity = dropInfo.rarity = 40.0f;
        if (data.Grade == Grade.Unique)
          data.Rarity = dropInfo.rarity = 30.0f;
        if (data.Grade == Grade.Legendary)
          data.Rarity = dropInfo.rarity = 20.0f;
        if (data.Grade == Grade.Epic)
          data.Rarity = dropInfo.rarity = 10.0f;
        // The element mask starts full here. The DropElement handling below may reset it.
        dropInfo.unitElement.fill<Element>();
        var tokenType = json.GetArray<string>( Key.DropType );
        // An empty DropType list allows every unit type. Otherwise the mask starts from the
        // struct's default and each token adds a type, or removes one when it starts with '!'.
        if (tokenType.Length == 0)
          dropInfo.unitType.fill<Unit.Type>();
        for (int index = 0; index < tokenType.Length; index++)
        {
          if (tokenType[index][0] == '!')
            dropInfo.unitType -= tokenType[index].Replace("!", string.Empty).TryParse<Unit.Type>();
          else
            dropInfo.unitType += tokenType[index].TryParse<Unit.Type>();
        }

        // An empty list keeps every element. If at least one token is not negated, the mask is
        // reset to empty and built only from the listed elements. If every token is negated, the
        // full mask is kept and those elements are removed. For example, ["!X"] allows every
        // element except X.
        var tokenElement = json.GetArray<string>( Key.DropElement );
        if (tokenElement.Length == 0)
          dropInfo.unitElement.fill<Element>();
        else if (Array.Exists( tokenElement, token => token[0] != '!' ))
          dropInfo.unitElement = new MaskBit();
        for (int index = 0; index < tokenElement.Length; index++)
        {
          if (tokenElement[index][0] == '!')
            dropInfo.unitElement -= tokenElement[index].Replace("!", string.Empty).TryParse<Element>();
          else
            dropInfo.unitElement += tokenElement[index].TryParse<Element>();
        }

        // Drop entries are grouped by drop level, and the list for a level is created the first
        // time that level is seen.
        if (!_dropDatas.ContainsKey( dropLevel ))
          _dropDatas.Add( dropLevel, new List<DropInfo>() );
        _dropDatas[ dropLevel ].Add( dropInfo );
      }
    }
    // Per-category option files are loaded after the base definitions, because parse writes into
    // _datas entries by code. A missing resource is logged and skipped.
    string[] itemInfo = new string[] {
      "Item.Gun",
      "Item.Sword",
      "Item.Boots",
      "Item.Helmet",
      "Item.Pet",
      "Item.Ring",
      "Item.Amulet",
      "Item.Bow",
      "Item.Staff",
      "Item.Shuriken" };

    for (int index = 0; index < itemInfo.Length; index++)
    {
      asset = Resources.Load<TextAsset>("Jsons/" + itemInfo[index]);
      if (asset == null)
      {
        Log.Error( "Could not find " + itemInfo[index] );
        continue;
      }

      parse(asset.text);
    }

    // These options are reported by IsHideOption and skipped by the four-argument loop unless
    // includeHideOption is true. Only the presence of the key is read.
    _hideOptionList.Add( Option.Bullets, true );
    _hideOptionList.Add( Option.Rebound, true );
    _hideOptionList.Add( Option.ReloadSpeed, true );
    _hideOptionList.Add( Option.Skill, true );
    _hideOptionList.Add( Option.AttackSpeed, true );
    _hideOptionList.Add( Option.UpgradeChance, true );
    _hideOptionList.Add( Option.UpgradePrice, true );
    _hideOptionList.Add( Option.RequireMP, true );
    _hideOptionList.Add( Option.PickUpRange, true );
    _hideOptionList.Add( Option.Radius, true );
    _hideOptionList.Add( Option.KnockBack, true );
    _hideOptionList.Add( Option.Fly, true );
	}

  /// <summary>
  /// Each key is a table name whose array holds one price per upgrade step, converted from string
  /// to int. Values are appended, so a repeated key lengthens the existing list. GetUpgradePrice
  /// reads step fromLevel at index fromLevel - 1.
  /// </summary>
  static void parseUpgradePrice( JSONObject json, Dictionary<string,List<int>> dic )
  {
    foreach (var item in json)
    {
      if (!dic.ContainsKey( item.Key ))
        dic.Add( item.Key, new List<int>() );

      for (int index = 0; index < item.Value.Array.Length; index++)
      {
        dic[ item.Key ].Add( item.Value.Array[index].Str.ToInt() );
      }
    }
  }
  /// <summary>
  /// Works like parseUpgradePrice but converts each entry to float for upgrade chances.
  /// </summary>
  static void parseUpgradeChance( JSONObject json, Dictionary<string,List<float>> dic )
  {
    foreach (var item in json)
    {
      if (!dic.ContainsKey( item.Key ))
        dic.Add( item.Key, new List<float>() );

      for (int index = 0; index < item.Value.Array.Length; index++)
      {
        dic[ item.Key ].Add( item.Value.Array[index].Str.ToFloat() );
      }
    }
  }

  /// <summary>
  /// Each top-level key is an item code, and each attribute under it is an Option name whose array
  /// holds one value per level, with index 0 being level 1. Every attribute is written for as many
  /// levels as the longest array. A missing or empty entry copies the previous level's value,
  /// because passing the 0-based level to the 1-based Data indexer reads key level - 1. For
  /// example, ["10","","15"] with four levels gives 10, 10, 15, 15.
  /// </summary>
  static void parse(string text)
  {
    var json = SimpleJson.JSONObject.Parse(text);
    foreach (var item in json)
    {
      var key = item.Key.TryParse<Code>();
      if (!_datas.ContainsKey(key))
      {
        Log.Text("Undefined this item " + key);
      }

      int maximumLevel = 0;
      foreach (var attribute in item.Value.Obj)
        maximumLevel = Mathf.Max(maximumLevel, attribute.Value.Array.Length);
      foreach (var attribute in item.Value.Obj)
      {
        var property = attribute.Value.Array;
        maximumLevel = Mathf.Max(maximumLevel, property.Length);

        for (int level = 0; level < maximumLevel; level++)
        {
          Option option = Option.None;
          // An option name that can't be parsed is logged, and processing goes on with
          // Option.None.
          if (!attribute.Key.TryParse( ref option ))
          {
            Log.Text("Could not parse " + attribute.Key + ":" + item.Key);
          }

          // Skills are read from the first array entry only, in the form "code:level,code:level".
          // The break then leaves the level loop, so skills are stored once per item rather than
          // once per level.
          if (option == Option.Skill)
          {
            var tokens = attribute.Value.Array[0].Str.Split( new char[] { ',' } );
            for (int index = 0; index < tokens.Length; index++)
            {
              var values = tokens[ index ].Split( new char[] { ':' } );
              _datas[ key ].set( values[ 0 ].TryParse<Skill.Code>(), int.Parse( values[ 1 ] ) );
            }
            break;
          }
          float value = 0.0f;

          if (property.Length <= level || string.IsNullOrEmpty(property[level].Str))
          {
            value = _datas[ key ][ level ][ option ];
          }
          else if (_datas[key].options.ContainsKey(0))
          {
            value = property[ level ].Str.ToFloat();
          }
          else
          {
            value = property[ level ].Str.ToFloat();
          }
          // Attributes are written level by level in the same order for every level, so each
          // level's valueList lists its options in the same sequence. The four-argument loop
          // relies on this.
          _datas[key].set(level, option, value);
        }
      }
    }
  }

  /// <summary>
  /// Item definitions keyed by code. Entries are created only by Init.
  /// </summary>
  private static Dictionary<Code, Data> _datas = new Dictionary<Code, Data>();
  /// <summary>
  /// Drop candidates keyed by drop level. GetDropItem(int) also adds empty lists for levels it is
  /// asked about.
  /// </summary>
  private static Dictionary<int, List<DropInfo>> _dropDatas = new Dictionary<int, List<DropInfo>>();
  /// <summary>
  /// Drop chances cached by level, then unit type, then element. Nothing clears this cache.
  /// </summary>
  private static Dictionary<int, Dictionary<Unit.Type, Dictionary<Element, List<DropChance>>>> _cachedDropData = new Dictionary<int, Dictionary<Unit.Type, Dictionary<Element, List<DropChance>>>>();
  /// <summary>
  /// Upgrade tables keyed by table name, holding one list entry per upgrade step. The 5 tables are
  /// used for items with MaxLevel up to 6, and the 9 tables for higher MaxLevel.
  /// </summary>
  private static Dictionary<string,List<int>> _upgrade5Price = new Dictionary<string, List<int>>();
  private static Dictionary<string,List<int>> _upgrade9Price = new Dictionary<string, List<int>>();
  private static Dictionary<string, List<float>> _upgrade5Chance = new Dictionary<string, List<float>>();
  private static Dictionary<string, List<float>> _upgrade9Chance = new Dictionary<string, List<float>>();
  private static Dictionary<Option, bool> _hideOptionList = new Dictionary<Option, bool>();
  /// <summary>
  /// Shop item lists keyed by the (shop name, class) pair and then by slot.
  /// </summary>
  private static Dictionary<(string, Unit.Class), Dictionary<Slot, List<Data>>> _cacheDataForClass = new Dictionary<(string, Unit.Class), Dictionary<Slot, List<Data>>>();
  private static bool _inited;

  public enum UpgradeResult
  {
    None,
    LevelUp,
    LevelDown,
    LevelKeep,
    Stash,
    NotEnoughMoney,
    AleadyMaxLevel,
  };

  [Serializable]
  public class Options
  {
    [Serializable]
    public class KeyValuePair
    {
      public Option key;
      public float value;
      public KeyValuePair(Option key, float value)
      {
        this.key = key;
        this.value = value;
      }
      public KeyValuePair Clone()
      {
        return new KeyValuePair(this.key, this.value);
      }
    }

    public bool IsPercent;
    private Dictionary<int, float> value = new Dictionary<int, float>();
    private List<KeyValuePair> valueList = new List<KeyValuePair>();
    /// <summary>
    /// Makes a deep copy: each key/value pair is cloned, so changing the copy doesn't touch the
    /// original.
    /// </summary>
    public Options Clone()
    {
      var options = new Options();
      foreach (var v in this.value)
      {
        options.value.Add(v.Key, v.Value);
      }
      for (int index = 0; index < this.valueList.Count; index++)
      {
        options.valueList.Add(this.valueList[index].Clone());
      }
      options.IsPercent = this.IsPercent;
      return options;
    }

    /// <summary>
    /// Parses the option name and then defers to the Option indexer.
    /// </summary>
    public float this[string option]
    {
      get { return this[option.TryParse<Option>()]; }
    }

    /// <summary>
    /// Returns 0 for an option that isn't defined at this level.
    /// </summary>
    public float this[Option option]
    {
      get
      {
        float value;
        if (this.value.TryGetValue((int)option, out value))
          return value;
        return 0.0f;
      }
    }

    /// <summary>
    /// Index into insertion order, from 0 up to Count - 1. Any other index throws.
    /// </summary>
    public KeyValuePair this[int index]
    {
      get
      {
        return valueList[ index ];
      }
    }

    public bool ContainsKey(Option option)
    {
      return this.value.ContainsKey((int)option);
    }

    /// <summary>
    /// A duplicate option at the same level is logged and ignored, so the first value set is the
    /// one kept.
    /// </summary>
    public void set(Option option, float value)
    {
      if (!this.value.ContainsKey((int)option))
      {
        this.value.Add((int)option, value);
        this.valueList.Add(new KeyValuePair(option, value));
      }
      else
      {
        Log.Error("Aleady defined option " + option);
      }
    }

    public int Count { get { return value.Count; } }
  }

  /// <summary>
  /// One entry in the drop table. The masks say which unit types and elements may drop the item,
  /// and rarity is its weight.
  /// </summary>
  public struct DropInfo
  {
    public Code code;
    public int level;
    public MaskBit unitType;
    public MaskBit unitElement;
    public float rarity;
  }

	/// <summary>
	/// Static definition of one item code, with per-level options keyed 0-based, skills, and class
	/// and species equip masks. A mask of 0 means no restriction.
	/// </summary>
	public class Data
	{
    public Code Code;
    public Slot Slot;
    public Item.Grade Grade;
    public int RequireLevel;
    int classMask;
    int SpeciesMask;

    public string name;
    public string Description;
    public Dictionary<int, Item.Options> options = new Dictionary<int, Item.Options>();
    public Dictionary<Skill.Code, int> skills = new Dictionary<Skill.Code, int>();
    
    public Item.Type Type;
    public int Price;
    public string shopName;
    public Element Element;
    public float Rarity;

    protected internal string UpgradePrice;
    protected internal string UpgradeChance;

    string localizeKey;
    /// <summary>
    /// The localization key is the code's text before the first '_' and is computed once. For
    /// example, FireRing_U gives FireRing, which is passed to ToLocalize with "Item".
    /// </summary>
    public string Name
    {
      get {
        if (string.IsNullOrEmpty(localizeKey))
        {
          localizeKey = this.Code.ToString();
          if (localizeKey.Contains("_"))
            localizeKey = localizeKey.Split('_')[0];
        }

        return localizeKey.ToLocalize("Item");
      }
    }

    /// <summary>
    /// Uses the full code name if ObjectPool holds it, and otherwise the part before '_'. For
    /// example, UZI_U resolves to UZI_U if that is pooled, or to UZI if not. Unlike Name, this is
    /// recomputed on every read.
    /// </summary>
    public string PrefabName
    {
      get {
        var name = this.Code.ToString();
        if (!ObjectPool.Contains(name) && name.Contains("_"))
          return name.Split('_')[0];
        return name;
      }
    }

    /// <summary>
    /// Takes a 1-based level and clamps it to MaxLevel first and then to at least 1, before turning
    /// it into a 0-based key. For example, level 7 with MaxLevel 5 reads key 4. With no levels at
    /// all it reads key 0 and returns null.
    /// </summary>
    public Options this[int level]
    {
      get
      {
        if (level > MaxLevel)
          level = MaxLevel;
        if (level <= 0)
          level = 1;
        --level;
        if (options.ContainsKey(level))
          return options[level];

        return null;
      }
    }

    /// <summary>
    /// Returns 0 when the level has no Options.
    /// </summary>
    public float this[int level, Option option]
    {
      get {
        var o = this[level];
        if (o != null)
        {
          return o[ option ];
        }
        return 0.0f;
      }
    }

    public int this[Skill.Code code]
    {
      get
      {
        if (skills.ContainsKey(code))
          return skills[ code ];
        return 0;
      }
    }

    /// <summary>
    /// The number of level entries, so the highest valid 1-based level.
    /// </summary>
    public int MaxLevel
    {
      get { return options.Count; }
    }

    /// <summary>
    /// With no named table, the price comes from the UpgradePrice option of the target level,
    /// fromLevel + 1. With a named table, items with MaxLevel up to 6 use the 5 table and others
    /// use the 9 table, at index fromLevel - 1. For example, upgrading from level 1 reads the first
    /// entry. An index past the list's end throws.
    /// </summary>
    public int GetUpgradePrice(int fromLevel)
    {
      if (string.IsNullOrEmpty(UpgradePrice))
      {
        return (int)this[ fromLevel + 1, Option.UpgradePrice ];
      }

      if (MaxLevel <= 6)
      {
        return _upgrade5Price[UpgradePrice][fromLevel - 1];
      }
      return _upgrade9Price[UpgradePrice][fromLevel - 1];
    }

    /// <summary>
    /// Chooses its source the same way as GetUpgradePrice, but from the chance tables or the
    /// UpgradeChance option.
    /// </summary>
    public float GetUpgradeChance(int fromLevel)
    {
      if (string.IsNullOrEmpty(UpgradeChance))
      {
        return this[ fromLevel + 1, Option.UpgradeChance ];
      }
      
      if (MaxLevel <= 6)
      {
        return _upgrade5Chance[UpgradeChance][fromLevel - 1];
      }
      return _upgrade9Chance[UpgradeChance][fromLevel - 1];
    }

    /// <summary>
    /// Determines whether the equipment is higher stats than the option specified
    /// </summary>
    public bool isUpgradable( Option option )
    {
      return !(this[ 1, option ] == this[ MaxLevel, option ]);
    }

    /// <summary>
    /// Calls lambda once for each option defined at the level, in insertion order.
    /// </summary>
    public void loop( int level, System.Action< Option, float > lambda )
    {
      for (var o = 0; o < this[level].Count; o++)
      {
        lambda.Invoke( this[ level ][ o ].key, this[ level ][ o ].value );
      }
    }

    /// <summary>
    /// The fourth argument is the value at the same list index on the next level, so it is only
    /// right when the two levels list options in the same order, as parse makes them. At MaxLevel
    /// the next level clamps to the same level, so the next value equals the current value.
    /// </summary>
    public void loop( int level, bool includeHideOption, System.Action< Option, float, bool, float > lambda )
    {
      for (var o = 0; o < this[ level ].Count; o++)
      {
        if (!includeHideOption && IsHideOption( this[ level ][ o ].key ))
          continue;

        lambda.Invoke( this[ level ][ o ].key, this[ level ][ o ].value, isUpgradable( this[ level ][ o ].key ), this[ level + 1 ][ o ].value );
      }
    }

    public void set( int level, string option, float value )
    {
      set( level, option.TryParse<Option>(), value );
    }

    /// <summary>
    /// Creates the level's Options the first time that level is written. Duplicate options within a
    /// level are rejected by Options.set.
    /// </summary>
    public void set( int level, Option option, float value )
    {
      if (!options.ContainsKey(level))
        options.Add(level, new Options());
      options[level].set(option, value);
    }

    /// <summary>
    /// Adds the skill or overwrites its level, so the last value written wins.
    /// </summary>
    public void set( Skill.Code skill, int skillLevel )
    {
      if (!skills.ContainsKey(skill))
        skills.Add( skill, skillLevel );
      skills[ skill ] = skillLevel;
    }

		public void addEquipMask( Unit.Class value )
		{
      classMask |= UnitInfo.GetMask(value);
		}

    public void addEquipMask( Unit.Species value )
    {
      SpeciesMask |= UnitInfo.GetMask(value);
    }

    /// <summary>
    /// Clears the bits with XOR only when all of them are set. A partly set mask is left unchanged,
    /// so XOR can never turn bits on.
    /// </summary>
    public void removeEquipMask( Unit.Class value )
    {
      var mask = UnitInfo.GetMask(value);
      if ((classMask & mask) == mask)
        classMask ^= mask;
    }

    public void removeEquipMask( Unit.Species value )
    {
      var mask = UnitInfo.GetMask(value);
      if ((SpeciesMask & mask) == mask)
        SpeciesMask ^= mask;
    }

    /// <summary>
    /// Passes when every bit of the class mask is allowed, or when no class restriction was ever
    /// set.
    /// </summary>
    public bool canEquip( Unit.Class value )
    {
      var mask = UnitInfo.GetMask(value);
      return (mask & classMask) == mask || classMask == 0;
    }

    public bool canEquip( Unit.Species value )
    {
      var mask = UnitInfo.GetMask(value);
      return (mask & SpeciesMask) == mask || SpeciesMask == 0;
    }

    /// <summary>
    /// Casts raw ints to the enums and requires both the class check and the species check to pass.
    /// </summary>
    public bool canEquip( int Class, int species )
    {
      return 
        canEquip( (Unit.Class)Class, (Unit.Species)species );
    }

    public bool canEquip( Unit.Class Class, Unit.Species species )
    {
      return 
        canEquip( Class ) && canEquip(species);

    }

    /// <summary>
    /// Checks only the first level, key 0. If the item has no levels, the dictionary lookup throws.
    /// </summary>
    public bool HasOption( Option option )
    {
      return options[ 0 ].ContainsKey( option );
    }

    public bool HasAnySkill
    {
      get {
        return skills != null && skills.Count > 0;
      }
    }

    /// <summary>
    /// Always cuts at the first '_', unlike PrefabName, so every variant shares its base code's
    /// sprite.
    /// </summary>
    public string SpriteName
    {
      get { return this.Code.ToString().Split('_')[0]; }
    }

		/// <summary>
		/// None and Common both map to white, and so does any value not listed.
		/// </summary>
		public Color Color
		{
			get { 
				switch (Grade) {
				case Grade.None:
				case Grade.Common:
          return GradeColor.Common;
				case Grade.Unique:
          return GradeColor.Unique;
				case Grade.Legendary:
          return GradeColor.Legendary;
				case Grade.Epic:
          return GradeColor.Epic;
				}
				return GradeColor.Common;
			}
		}
	}

  /// <summary>
  /// Exposes the live drop table rather than a copy.
  /// </summary>
  public static Dictionary<int,List<DropInfo>> GetDropTable { get { return _dropDatas; } }

  /// <summary>
  /// Asking about an unknown level adds an empty list for it, so lookups grow the table.
  /// </summary>
  public static List<DropInfo> GetDropItem( int dropLevel )
  {
    if (!_dropDatas.ContainsKey( dropLevel ))
      _dropDatas.Add( dropLevel, new List<DropInfo>() );

    return _dropDatas[ dropLevel ];
  }

  /// <summary>
  /// Builds the drop list for a unit's type and element the first time that level, type and element
  /// are asked for, then returns the cached list. An entry is included only when its unitType mask
  /// holds the unit's type and its unitElement mask holds the unit's element. Its chance is the
  /// grade-based rarity set in Init.
  /// </summary>
  public static List<DropChance> GetDropItem(Unit.Code code, int level)
  {
    var unitStat = UnitInfo.GetInfo(code);
    if (!_cachedDropData.ContainsKey(level))
      _cachedDropData.Add(level, new Dictionary<Unit.Type, Dictionary<Element, List<DropChance>>>());
    if (!_cachedDropData[level].ContainsKey(unitStat.Type))
      _cachedDropData[level].Add(unitStat.Type, new Dictionary<Element, List<DropChance>>() );
    if (!_cachedDropData[level][unitStat.Type].ContainsKey(unitStat.Element))
    {
      var lists = new List<DropChance>();
      _cachedDropData[level][unitStat.Type].Add(unitStat.Element, lists );
      var datas = GetDropItem(level);
      for (int index = 0; index < datas.Count; index++)
      {
        var item = datas[index];
        if (item.unitType[unitStat.Type])
        {
          if (item.unitElement[unitStat.Element])
          {
            var grade = datas[index].code.GetData().Grade;

            var chance = new DropChance();
            chance.Code = datas[ index ].code;
            chance.Chance = datas[ index ].rarity;
            lists.Add( chance );
          }
        }
      }
    }
    return _cachedDropData[level][unitStat.Type][unitStat.Element];
  }
  /// <summary>
  /// Creates a new inventory slot with a count of 1, a durability of 1 and a fresh unique ID from
  /// Inventory.
  /// </summary>
  public static ItemSlot CreateItem(Item.Code code, int level = 1)
  {
    return new ItemSlot()
    {
      Code = (int)code,
      Count = 1,
      Level = level,
      Durability = 1, 
      UniqueID = CreateUniqueID()
    };
  }

  public static int CreateUniqueID()
  {
    return Inventory.CreateUniqueID();
  }

  public static bool IsHideOption(Option o)
  {
    return _hideOptionList.ContainsKey( o );
  }

  [Serializable]
  public struct DropChance
  {
    public Item.Code Code;
    public float Chance;

    public DropChance( Item.Code code, float chance )
    {
      this.Code = code;
      Chance = chance;
    }
  }
}
