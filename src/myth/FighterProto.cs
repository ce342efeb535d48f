/*
 * Protocol-buffer fighter entry: id, card id, boss flag and maximum hit points.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class FighterProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public int cardId;
		[ProtoMember(3)] public bool isBoss;
		[ProtoMember(4)] public int maxHp;
	}
}
