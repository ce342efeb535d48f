using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class HegemonyBattleResultProto
	{
		[ProtoMember(1)] public int targetId;
		[ProtoMember(2)] public int slot;
		[ProtoMember(3)] public bool win;
		[ProtoMember(4)] public bool stimulate;	// three tokens
		[ProtoMember(5)] public int token;	// tokens left
		[ProtoMember(6)] public int rankExp;
		[ProtoMember(7)] public int rankLv;
		[ProtoMember(8)] public int status;	// the target's new status
		[ProtoMember(9)] public int silver;	// silver won
		[ProtoMember(10)] public BattleResultProto battle;	// the fight to replay
	}
}
