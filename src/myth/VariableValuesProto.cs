/*
 * Protocol-buffer list of VariableValueProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class VariableValuesProto
	{
		[ProtoMember(1)] public List<VariableValueProto> values = new List<VariableValueProto>();
	}
}
