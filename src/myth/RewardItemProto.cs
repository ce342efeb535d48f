/*
 * Protocol-buffer reward entry of four integers: type, id, level and count.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class RewardItemProto
	{
		[ProtoMember(1)] public int type;
		[ProtoMember(2)] public int id;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int num;
	}
}
