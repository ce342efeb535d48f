using ProtoBuf;

namespace m
{
	// Silver cost of raising equipment to a level, per colour.
	[ProtoContract]
	public class equipsExpConfig
	{
		[ProtoMember(1)] public int equiplevel;
		[ProtoMember(2)] public int WhiteEquipExp;
		[ProtoMember(3)] public int GreenEquipExp;
		[ProtoMember(4)] public int BlueEquipExp;
		[ProtoMember(5)] public int PurpleEquipExp;
	}
}
