/*
 * Keeps a static list of character records inside a CharacterDataList, along with the record
 * currently chosen. CreateCharacter appends a level-1 record and returns its index, and Choose
 * uses that index to set Current. Load fills _data from storage under DBKey, and Save writes _data
 * back through UserData.Update under the same key. Removing a record shifts the indexes of every
 * record after it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class Character {


	public static string DBKey = "Character";

	private static CharacterDataList _data = new CharacterDataList();
	private static CharacterData _current;
	
	public static int CreateCharacter(Unit.Species species, Unit.Class Class)
	{
		CharacterData data = new CharacterData();

        data.Class = (int)Class;
		data.Species = (int)species;
		data.Level = 1;
		
		// Outside play mode the record keeps only class, species and level, and UnitInfo is not
		// read.
		if(Application.isPlaying)
		{
			List<Skill.Code> skills = UnitInfo.GetData(Class).DefaultSkills;

			for(int i = 0; i < skills.Count ; i++)
			{
				data.setSkillLevel( (int)skills[i] , 1);
				// Skill i goes into slot i, so the slot order follows the order of the class's
				// DefaultSkills.
				data.equipSkillSlot(i, (int)skills[i] );
			}
			
			ItemSlot slot = new ItemSlot();
			slot.Code = (int)UnitInfo.GetData(Class).DefaultWeapon;
			slot.Count = 1;
			slot.Level = 1;
			slot.UniqueID = Inventory.CreateUniqueID();
			data.equip((int)Item.Slot.Weapon, slot);
		}

		_characters.Add(data);

		// This index stays valid only until an earlier record is removed.
		return _characters.Count-1;
	}


	public static void Choose(int index)
	{

		// An index at or past Count falls back to 0. A negative index, or an empty list, still
		// reaches the list indexer and throws.
		if(_characters.Count <= index)
		{
			Log.Error("Index Overflow");
			index = 0;
		}

		_current = _characters[index];
	}
	
	public static bool Remove(CharacterData data)
	{
		return _characters.Remove(data);
	}

	public static bool Remove(int index)
	{
		if( index < _characters.Count)
		{
			_characters.RemoveAt(index);
			return true;
		}
		return false;
	}




	public static CharacterData Current
	{
		get { return _current ; }
	}



	private static List<CharacterData> _characters { get { return _data.list; } }
	private static List<CharacterData> List{ get { return _characters; } }
	public static int Count {  get { return List.Count;} }

	
	public static CharacterData Get(int index)
	{
		return List[index];
	}



	/// <summary>
	/// Codes below 10000 are the passive range of Skill.Code, because action skills start at 10000.
	/// Each passive the record already holds is set to level 0, and its key is kept.
	/// </summary>
	public static void ResetPassiveSkill(CharacterData data){
		EnumUtil.Loop<Skill.Code>( delegate(Skill.Code code) {

			int intCode = (int)code;
			if(intCode < 10000 && data._skills.ContainsKey(intCode))
			{
				data._skills[intCode] = 0;
			}
		});
	}



	public static void Save()
	{
		UserData.Update(_data, DBKey);
	}
	public static void Load()
	{
		_data.Select(DBKey);
	}
}
