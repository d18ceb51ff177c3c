using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

// One character: class, species, level, stats, skills, skill quick slots and equipment (slot = (int)Item.Slot).
[ProtoContract]
public class CharacterData
{
	public const int SkillSlotCount = 10;

	[ProtoMember(1)] public int Class;
	[ProtoMember(2)] public int Species;
	[ProtoMember(3)] public int Level;
	[ProtoMember(4)] public int Exp;
	[ProtoMember(5)] public int SkillPoint;
	[ProtoMember(6)] public float HP;
	[ProtoMember(7)] public float MP;
	[ProtoMember(8, OverwriteList = true)] public Dictionary<int, byte> _skills = new Dictionary<int, byte>();
	[ProtoMember(9, OverwriteList = true)] public Dictionary<int, ItemSlot> _equips = new Dictionary<int, ItemSlot>();
	[ProtoMember(10, OverwriteList = true)] public List<int> _skillSlots = new List<int>();

	public ItemSlot getSlot(int slot)
	{
		ItemSlot item;
		if (!_equips.TryGetValue(slot, out item))
			_equips[slot] = item = new ItemSlot();
		return item;
	}

	public ItemSlot equip(int slot, ItemSlot item)
	{
		var previous = dequip(slot);
		Inventory.Copy(item, getSlot(slot));
		return previous;
	}

	public ItemSlot dequip(int slot)
	{
		var previous = new ItemSlot();
		Inventory.Copy(getSlot(slot), previous);
		getSlot(slot).Clear();
		return previous;
	}

	public bool isEquip(int slot)
	{
		return !Inventory.IsEmpty(getSlot(slot));
	}

	public List<ItemSlot> getAllEquippedItem()
	{
		return _equips.Values.Where(s => !Inventory.IsEmpty(s)).ToList();
	}

	public int getSkillLevel(int code)
	{
		byte level;
		return _skills.TryGetValue(code, out level) ? level : 0;
	}

	public void setSkillLevel(int code, int level)
	{
		_skills[code] = (byte)level;
	}

	public int getSkillSlotSkill(int slot)
	{
		return slot < _skillSlots.Count ? _skillSlots[slot] : 0;
	}

	public void equipSkillSlot(int slot, int code)
	{
		while (_skillSlots.Count < SkillSlotCount)
			_skillSlots.Add(0);
		_skillSlots[slot] = code;
	}

	public void dequipSkillSlot(int slot)
	{
		equipSkillSlot(slot, 0);
	}

	public int findSkillSlot(int code)
	{
		return code <= 0 ? -1 : _skillSlots.IndexOf(code);
	}

	public void swapSkillSlot(int a, int b)
	{
		int code = getSkillSlotSkill(a);
		equipSkillSlot(a, getSkillSlotSkill(b));
		equipSkillSlot(b, code);
	}
}
