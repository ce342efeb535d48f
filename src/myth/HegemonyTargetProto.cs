/*
 * Protocol-buffer PvP target: name, id, level, rank, status, power, and a nested formation that
 * may be null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class HegemonyTargetProto
	{
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public int id;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int rank;
		[ProtoMember(5)] public int status;
		[ProtoMember(6)] public int power;
		[ProtoMember(7)] public TargetSandboxProto sandbox;
	}
}
