/*
 * Protocol-buffer result of a resistance fight. The fight itself is nested as a BattleResultProto,
 * which may be null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BaseResistanceBattleResultProto
	{
		[ProtoMember(1)] public bool win;
		[ProtoMember(2)] public bool stimulate;
		[ProtoMember(3)] public int token;
		[ProtoMember(4)] public BattleResultProto battle;
	}
}
