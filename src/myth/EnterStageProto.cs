/*
 * Protocol-buffer request to enter a stage, with a big-stage flag and a helper id.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EnterStageProto
	{
		[ProtoMember(1)] public int stageId;
		[ProtoMember(2)] public bool isBigStage;
		[ProtoMember(3)] public int helper;
	}
}
