using System;
using System.IO;
using System.Collections.Generic;

// The bags (BagSize slots each, Size in all) and the gold, kept in the DB.
public static class Inventory
{
	const string DBKey = "Inventory";
	const string GoldKey = "Gold";
	const string UniqueIDKey = "UniqueID";

	public static int BagSize = 25;
	public static int Size = 75;
	public static event Action OnChanged;

	static List<ItemSlot> _slots = new List<ItemSlot>();
	static int _gold;

	public static int Gold
	{
		get { return _gold; }
		set
		{
			_gold = value;
			if (OnChanged != null)
				OnChanged();
		}
	}

	public static bool IsEmpty(ItemSlot slot)
	{
		return slot == null || slot.Code == 0;
	}

	public static ItemSlot Get(int index)
	{
		while (_slots.Count <= index)
			_slots.Add(new ItemSlot());
		return _slots[index];
	}

	public static void Set(int index, ItemSlot slot)
	{
		if (slot == null)
			Get(index).Clear();
		else
			Copy(slot, Get(index));
	}

	public static ItemSlot Remove(int index)
	{
		var slot = new ItemSlot();
		Copy(Get(index), slot);
		Get(index).Clear();
		return slot;
	}

	public static void Copy(ItemSlot from, ItemSlot to)
	{
		to.Code = from.Code;
		to.Count = from.Count;
		to.Level = from.Level;
		to.UniqueID = from.UniqueID;
		to.Durability = from.Durability;
	}

	public static void Swap(int a, int b)
	{
		var slot = Remove(a);
		Copy(Get(b), Get(a));
		Copy(slot, Get(b));
	}

	public static void Add(int code, int level, bool stack = true)
	{
		if (stack && ((Item.Code)code).GetData().Type == Item.Type.Stack)
		{
			for (int bag = 0; bag < Size / BagSize; ++bag)
			{
				var same = FindWithCodeInBag(code, bag);
				if (same != null)
				{
					same.Count++;
					return;
				}
			}
		}

		for (int i = 0; i < Size; ++i)
		{
			if (IsEmpty(Get(i)))
			{
				Set(i, new ItemSlot { Code = code, Count = 1, Level = level, Durability = 1, UniqueID = CreateUniqueID() });
				return;
			}
		}
	}

	public static bool HasEmptySlot
	{
		get
		{
			for (int bag = 0; bag < Size / BagSize; ++bag)
				if (HasEmptySlotInBag(bag))
					return true;
			return false;
		}
	}

	public static bool HasEmptySlotInBag(int bag)
	{
		return FindEmptySlotInBag(bag) != null;
	}

	public static ItemSlot FindEmptySlotInBag(int bag)
	{
		return FindWithCodeInBag(0, bag);
	}

	public static ItemSlot FindWithCodeInBag(int code, int bag)
	{
		for (int i = bag * BagSize; i < (bag + 1) * BagSize; ++i)
			if (Get(i).Code == code)
				return Get(i);
		return null;
	}

	public static int CreateUniqueID()
	{
		int id = DB.Get<int>(UniqueIDKey) + 1;
		DB.Set(UniqueIDKey, id);
		return id;
	}

	public static void Save()
	{
		DB.Set(GoldKey, Gold);
		UserData.Update(DBKey, _slots);
	}

	public static void Load()
	{
		_gold = DB.Get<int>(GoldKey);
		_slots = new List<ItemSlot>();
		string data = DB.Get<string>(DBKey);
		if (!string.IsNullOrEmpty(data))
			_slots = (List<ItemSlot>)new Serializer().Deserialize(new MemoryStream(Convert.FromBase64String(data)), _slots, typeof(List<ItemSlot>));
	}
}
