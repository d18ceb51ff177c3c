using ProtoBuf;

// One item: in a bag slot, an equipment slot or a character's hand. Edited in place.
[ProtoContract]
public class ItemSlot
{
	[ProtoMember(1)] public int Code;
	[ProtoMember(2)] public int Count;
	[ProtoMember(3)] public int Level;
	[ProtoMember(4)] public int UniqueID;
	[ProtoMember(5)] public int Durability;

	public void Clear()
	{
		Code = Count = Level = UniqueID = Durability = 0;
	}
}
