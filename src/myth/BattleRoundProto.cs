/*
 * Protocol-buffer record of one battle round: its number, the card swaps made in it and its
 * actions, kept in list order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BattleRoundProto
	{
		[ProtoMember(1)] public int round;
		[ProtoMember(2)] public List<ChangeCardProto> changeCards = new List<ChangeCardProto>();
		[ProtoMember(3)] public List<BattleActionProto> actions = new List<BattleActionProto>();
	}
}
