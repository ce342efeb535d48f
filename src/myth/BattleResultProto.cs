using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BattleResultProto
	{
		// 0: the own side (slots 0-5) won, 1: the enemy side (slots 6-11) won.
		[ProtoMember(1)] public int winner;
		[ProtoMember(2)] public List<FighterProto> fighters = new List<FighterProto>();
		[ProtoMember(3)] public List<BattleRoundProto> rounds = new List<BattleRoundProto>();
	}
}
