/*
 * Protocol-buffer formation: leader and helper integers, plus slots stored as id-to-64-bit-value
 * pairs.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class SandboxProto
	{
		[ProtoMember(1)] public int leader;
		[ProtoMember(2)] public int helper;
		[ProtoMember(3)] public VariableValuesProto slots;
	}
}
