/*
 * Protobuf-net contract for one row of card experience data: three ints with wire tags 1 to 3.
 */
using ProtoBuf;

namespace m
{
	// Card experience per level.
	[ProtoContract]
	public class CardExpConfig
	{
		[ProtoMember(1)] public int level;
		[ProtoMember(2)] public int levelupExp;
		[ProtoMember(3)] public int totalExp;
	}
}
