/*
 * Protocol-buffer chat message with sender and receiver ids and names. Its channelType is a plain
 * int, and the nested TALK_TYPE enum holds only 0, 2 and 4.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class S2CTalkProto
	{
		public enum TALK_TYPE { TALK_WORLD = 0, TALK_PRIVATE = 2, TALK_SYSTEM = 4 }

		[ProtoMember(1)] public int channelType;
		[ProtoMember(2)] public string msg;
		[ProtoMember(3)] public int sendPlayerId;
		[ProtoMember(4)] public string sendPlayerName;
		[ProtoMember(5)] public int recvPlayerId;
		[ProtoMember(6)] public string recvPlayerName;
	}
}
