/*
 * Protobuf-net contract for one help topic row: an int id and three strings.
 */
using ProtoBuf;

namespace m
{
	// Help topic.
	[ProtoContract]
	public class StrategyConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string icon = "";
		[ProtoMember(3)] public string title = "";
		[ProtoMember(4)] public string content = "";
	}
}
