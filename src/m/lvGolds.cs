using ProtoBuf;

namespace m
{
	// Amount by player level.
	[ProtoContract]
	public class lvGolds
	{
		[ProtoMember(1)] public int level;
		[ProtoMember(2)] public int Golds;
	}
}
