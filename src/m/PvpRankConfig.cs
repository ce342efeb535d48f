/*
 * Protobuf-net contract for one PvP rank row; its two bonus values are floats.
 */
using ProtoBuf;

namespace m
{
	// PvP rank.
	[ProtoContract]
	public class PvpRankConfig
	{
		[ProtoMember(1)] public int rank;
		[ProtoMember(2)] public string title = "";
		[ProtoMember(3)] public float upAttack;
		[ProtoMember(4)] public float upLife;
	}
}
