using System.Collections.Generic;
using ProtoBuf;

// Every saved character.
[ProtoContract]
public class CharacterDataList : SaveData
{
	[ProtoMember(1, OverwriteList = true)] public List<CharacterData> list = new List<CharacterData>();
}
