/*
 * Protocol-buffer quest id with a finished flag.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class QuestProto
	{
		[ProtoMember(1)] public int questId;
		[ProtoMember(2)] public bool finished;
	}
}
