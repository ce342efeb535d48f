/*
 * Protocol-buffer stage progress: current normal and big stage ids, a day number, and a list of
 * id-value pairs.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StagesProto
	{
		[ProtoMember(1)] public int currentNormalStageId;
		[ProtoMember(2)] public int currentBigStageId;
		[ProtoMember(3)] public int lastBigStageDay;
		[ProtoMember(4)] public List<VariableValueProto> lastBigStages = new List<VariableValueProto>();
	}
}
