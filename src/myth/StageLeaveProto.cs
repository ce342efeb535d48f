/*
 * Protocol-buffer pair of a stage type and a stage id.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StageLeaveProto
	{
		[ProtoMember(1)] public int stageType;
		[ProtoMember(2)] public int stageId;
	}
}
