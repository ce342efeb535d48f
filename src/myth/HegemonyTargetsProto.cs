/*
 * Protocol-buffer list of HegemonyTargetProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class HegemonyTargetsProto
	{
		[ProtoMember(1)] public List<HegemonyTargetProto> targets = new List<HegemonyTargetProto>();
	}
}
