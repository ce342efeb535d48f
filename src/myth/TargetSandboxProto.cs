/*
 * Protocol-buffer formation view: a leader integer and a list of slot entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class TargetSandboxProto
	{
		[ProtoMember(1)] public int leader;
		[ProtoMember(2)] public List<TargetSandboxSlotProto> slots = new List<TargetSandboxSlotProto>();
	}
}
