/*
 * Protocol-buffer state of a running stage: ids, a revive flag, a helper summary, the current
 * battle's enemies and a reward box. The helper and box may be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StageStateProto
	{
		[ProtoMember(1)] public int stageId;
		[ProtoMember(2)] public int stageType;
		[ProtoMember(3)] public int currentBattleId;
		[ProtoMember(4)] public bool needRevive;
		[ProtoMember(5)] public BriefPlayerProto helper;
		[ProtoMember(6)] public List<StageEnemyProto> currentBattleEnemies = new List<StageEnemyProto>();
		[ProtoMember(7)] public RewardProto box;
	}
}
