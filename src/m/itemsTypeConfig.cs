using ProtoBuf;

namespace m
{
	// Type row of an item, same order as itemsConfig (itemType 1 treasure, 2 equipment fragment, 3 refine material, 4 equipment).
	[ProtoContract]
	public class itemsTypeConfig
	{
		[ProtoMember(1)] public int itemid;
		[ProtoMember(2)] public int itemType;
		[ProtoMember(3)] public int prop1;
		[ProtoMember(4)] public int prop2;
		[ProtoMember(5)] public string extendProp = "";
	}
}
