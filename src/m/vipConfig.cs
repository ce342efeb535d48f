/*
 * Protocol-buffer row for one VIP tier. Its wire layout is fixed by tags 1 to 4.
 */
using ProtoBuf;

namespace m
{
	// VIP level.
	[ProtoContract]
	public class vipConfig
	{
		[ProtoMember(1)] public int vipLvl;
		[ProtoMember(2)] public int gold;
		[ProtoMember(3)] public string vipDesc = "";
		[ProtoMember(4)] public int maxSlot;
	}
}
