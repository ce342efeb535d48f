/*
 * Protocol-buffer record of one effect landing on an actor. The hit-point change and current value
 * are 64-bit, and a reward may be nested.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BeEffectProto
	{
		[ProtoMember(1)] public int actorId;
		[ProtoMember(2)] public int casterId;
		[ProtoMember(3)] public int skillId;
		[ProtoMember(4)] public int type;
		[ProtoMember(5)] public long changeHp;
		[ProtoMember(6)] public long curHp;
		[ProtoMember(7)] public RewardItemProto reward;
		[ProtoMember(8)] public int hitPoint;
	}
}
