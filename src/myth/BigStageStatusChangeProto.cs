/*
 * Protocol-buffer message carrying three integers that describe a big stage's status change.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BigStageStatusChangeProto
	{
		[ProtoMember(1)] public int lastDate;
		[ProtoMember(2)] public int stageId;
		[ProtoMember(3)] public int enterCount;
	}
}
