/*
 * Loads unit definitions from JSON text assets under Resources/Jsons into the static tables
 * declared alongside: per-monster stats into MonsterInfo, species stats into _SpeciesInfo and
 * class stats into _ClassInfo. Init must run before the query methods read these tables. Each
 * monster's drop list is parsed from strings, and bosses get extra drops built from the _L and _E
 * variants of their common items.
 */
using UnityEngine;
using SimpleJson;
using Define.Units;

public static partial class UnitInfo {
	/// <summary>
	/// The flag is raised before any file is read, so a second call returns at once even if the
	/// first call stopped partway through.
	/// </summary>
	public static void Init() {
		if (_inited) {
			return;
		}
		_inited = true;

		string[] jsonFile = new string[]{
			"Monster"
		};
		JSONObject value = null;

		for (int i = 0; i < jsonFile.Length; ++i) {
			TextAsset file = Resources.Load("Jsons/" + jsonFile[i], typeof(TextAsset)) as TextAsset;
			if (file == null) {
                Log.Error("Could not find " + jsonFile[i]);
				continue;
			}

			// 파싱
			JSONObject obj = JSONObject.Parse(file.text);
            JSONObject Monster = obj.GetObject("Monster");

            // Every key under Monster becomes one Unit.Stat; the key name is parsed into
            // Unit.Code, and that code's ToString is later the MonsterInfo key.
            foreach (var it in Monster) {

                value = it.Value.Obj;
                Unit.Stat info = new Unit.Stat();
                info.Code = it.Key.TryParse<Unit.Code>();
                info.Level = value.Get<int>(Key.Level);
                info.HP = info.MaxHP = value.Get<float>(Key.HP);
                info.MP = value.Get<float>(Key.MP);
                info.STR = value.Get<int>(Key.STR);
                info.INT = value.Get<int>(Key.INT);
                info.DEX = value.Get<int>(Key.DEX);
                info.Damage = value.Get<float>(Key.Damage);
                // Weapon damage is floored at 1, so a missing or zero WDamage still gives 1.
                info.WeaponDamage = Mathf.Max(1f, value.Get<float>(Key.WDamage));
                info.AttackSpeed = value.Get<float>(Key.AttackSpeed);
                info.Range = value.Get<float>(Key.Range);
                info.Defense = value.Get<float>(Key.Defense);
                info.Speed = value.Get<float>(Key.Speed);
                info.RunSpeed = value.Get<float>(Key.RunSpeed);
                info.KnockBack = value.Get<float>(Key.KnockBack);
                info.EXP = value.Get<int>(Key.EXP);
                info.Gold = value.Get<int>(Key.Gold);
                info.Grade = value.Get<Unit.Grade>(Key.Grade);
                info.Element = value.Get<Element>(Key.Element);
                info.Type = value.Get<Unit.Type>(Key.Type);

                // Each drop entry is a bare item code or code:chance; for "X:35" the code string
                // is X and Chance becomes 35, and any part after a second colon is ignored.
                string[] dropData = value.GetArray<string>(Key.DropItem);
                for (int j = 0; j < dropData.Length; ++j) {
                    Item.DropChance dropInfo = new Item.DropChance();
                    string codeStr = dropData[j];
                    string chanceStr = string.Empty;
                    if (dropData[j].Contains(":")) {
                        codeStr = dropData[j].Split(':')[0];
                        chanceStr = dropData[j].Split(':')[1];
                    }
                    try {
                        dropInfo.Code = codeStr.Replace("\n", string.Empty).Replace("\r", string.Empty).TryParse<Item.Code>();
						// With no chance given, a boss entry whose item is Common or has grade 0
						// is replaced by its _L and _E variants. Other boss entries are logged for
						// checking. Non-boss entries keep the Chance a new DropChance starts with.
						if(string.IsNullOrEmpty(chanceStr)) {
							var itemData = ItemExtension.GetData(dropInfo.Code);
							if(info.Grade == Unit.Grade.Boss) {

								if(itemData.Grade == Item.Grade.Common || itemData.Grade == 0) {
									// Variant codes are formed by suffixing the item's code name;
									// a result of 0 is treated as no such variant, and that
									// variant is skipped.
									var lCode = (itemData.Code + "_L").TryParse<Item.Code>();
									var eCode = (itemData.Code + "_E").TryParse<Item.Code>();

									if(lCode != 0) {
										// An earlier entry for the same variant is removed first,
										// so bosses listing several items with a shared variant
										// keep one entry for it.
										int idx = info.DropItems.FindIndex(0, (x) => { return x.Code == lCode; });
										if(idx != -1) {
											info.DropItems.RemoveAt(idx);
										}
										var _drop = new Item.DropChance();
										_drop.Code = lCode;
										_drop.Chance = 20;
										info.DropItems.Add(_drop);
									}


									if(eCode != 0) {
										int idx = info.DropItems.FindIndex(0, (x) => { return x.Code == eCode; });
										if(idx != -1) {
											info.DropItems.RemoveAt(idx);
										}
										var _drop = new Item.DropChance();
										_drop.Code = eCode;
										_drop.Chance = 10;
										info.DropItems.Add(_drop);
									}
									// Skips the Add below, so the common item itself is left out
									// of the boss's drop list.
									continue;
								}

								Debug.LogError(info.Code + ":" + dropInfo.Code + "'s chance check please");
							}
						}
						else {
							dropInfo.Chance = float.Parse(chanceStr);
						}
                    } catch (System.Exception e) {
                        // A bad code or chance only logs; the entry is still added below with
                        // whatever fields were set before the failure.
                        Log.Error(info.Code.ToString() + ":" + e.Message);
                    }
					info.DropItems.Add(dropInfo);
				}
					
                // Each monster code must be unique, since Dictionary.Add throws when a key is
                // already present.
                MonsterInfo.Add(info.Code.ToString(), info);
			}
		}

        // Species stats come from Character.Species under the Species key; each key name is parsed
        // into Unit.Species and stored under its int value, and an existing entry is overwritten
        // field by field.
        TextAsset speciesFile = Resources.Load("Jsons/Character.Species", typeof(TextAsset)) as TextAsset;
        if (speciesFile == null) {
            Log.Error("could not find Species file");
        }
        JSONObject speciesObj = JSONObject.Parse(speciesFile.text);
        speciesObj = speciesObj.GetObject(Key.Species);
        foreach (var it in speciesObj)
        {
            Unit.Species key = it.Key.TryParse<Unit.Species>();
            int keyVal = (int)key;
            if (!_SpeciesInfo.ContainsKey(keyVal))
            {
                _SpeciesInfo.Add(keyVal, new Unit.SpeciesStat());
            }
            JSONObject data = it.Value.Obj;
            var stat = _SpeciesInfo[keyVal];
            stat.BaseHP                 = data.Get<int>(Key.BaseHP);
            stat.BaseMP                 = data.Get<int>(Key.BaseMP);
            stat.BaseEXP                = data.Get<int>(Key.BaseEXP);
            stat.FinalEXP               = data.Get<float>(Key.FinalEXP);
            stat.STR                    = data.Get<int>(Key.STR);
            stat.INT                    = data.Get<int>(Key.INT);
            stat.DEX                    = data.Get<int>(Key.DEX);
            stat.Bonus.Damage           = data.Get<float>(Key.Damage);
            stat.Bonus.AttackSpeed      = data.Get<float>(Key.AttackSpeed);
            stat.Bonus.Defense          = data.Get<float>(Key.Defense);
            stat.Bonus.Speed            = data.Get<float>(Key.Speed);
            stat.Bonus.KnockBack        = data.Get<float>(Key.KnockBack);
            stat.Bonus.EXP              = data.Get<float>(Key.EXP);
            stat.Bonus.Gold             = data.Get<float>(Key.Gold);
        }

        // Class stats follow the same pattern from Character.Class, keyed by the int value of
        // Unit.Class.
        TextAsset classFile = Resources.Load("Jsons/Character.Class", typeof(TextAsset)) as TextAsset;
        if (classFile == null) {
            Log.Error("could not find Species file");
        }
        JSONObject classObj = JSONObject.Parse(classFile.text);
        classObj = classObj.GetObject(Key.Class);
        foreach (var it in classObj)
        {
            Unit.Class key = it.Key.TryParse<Unit.Class>();
            int keyVal = (int)key;
            if (!_ClassInfo.ContainsKey(keyVal))
            {
                _ClassInfo.Add(keyVal, new Unit.ClassStat());
            }
            JSONObject data = it.Value.Obj;
            var stat = _ClassInfo[keyVal];
            stat.MainStat               = data.Get<string>(Key.MainStat);
            stat.BonusHP                = data.Get<float>(Key.BonusHP);
            stat.BonusMP                = data.Get<float>(Key.BonusMP);
            stat.HPPerStrOnLevelUp      = data.Get<float>(Key.HPPerSTR);
            stat.MPPerIntOnLevelUp      = data.Get<float>(Key.MPPerINT);
            stat.DefaultWeapon          = data.Get<Item.Code>(Key.DefaultWeapon);
            // A zero DefaultWeapon is taken to mean the name matched no item code; the raw string
            // is logged and the entry is kept.
            if (stat.DefaultWeapon == 0)
            {
                Log.Error("Could not find default weapon : " + data.GetString(Key.DefaultWeapon));
            }
        }
	}
}
