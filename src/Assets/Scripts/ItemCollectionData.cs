using System.Collections.Generic;
using ProtoBuf;

// Which item codes the player has ever collected.
[ProtoContract]
public class ItemCollectionData
{
	[ProtoMember(1, OverwriteList = true)] public Dictionary<int, bool> data = new Dictionary<int, bool>();
}
