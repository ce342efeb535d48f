/*
 * Protocol-buffer chat request holding a channel number, a player id and the message text.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class C2STalkProto
	{
		[ProtoMember(1)] public int channelType;
		[ProtoMember(2)] public int playerId;
		[ProtoMember(3)] public string msg;
	}
}
