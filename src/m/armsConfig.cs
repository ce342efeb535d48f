/*
 * Protobuf-net contract for one restraint row of the card type table.
 */
using ProtoBuf;

namespace m
{
	// Restraint row of a card type: armTypeN > 0 restrains type N, < 0 is restrained.
	[ProtoContract]
	public class armsConfig
	{
		[ProtoMember(1)] public int id;
		/// <summary>
		/// The twenty fields armType0 to armType19 carry tags 2 to 21, so armTypeN has tag N + 2.
		/// They are strings, so the sign of each value has to be parsed from text.
		/// </summary>
		[ProtoMember(2)] public string armType0 = "";
		[ProtoMember(3)] public string armType1 = "";
		[ProtoMember(4)] public string armType2 = "";
		[ProtoMember(5)] public string armType3 = "";
		[ProtoMember(6)] public string armType4 = "";
		[ProtoMember(7)] public string armType5 = "";
		[ProtoMember(8)] public string armType6 = "";
		[ProtoMember(9)] public string armType7 = "";
		[ProtoMember(10)] public string armType8 = "";
		[ProtoMember(11)] public string armType9 = "";
		[ProtoMember(12)] public string armType10 = "";
		[ProtoMember(13)] public string armType11 = "";
		[ProtoMember(14)] public string armType12 = "";
		[ProtoMember(15)] public string armType13 = "";
		[ProtoMember(16)] public string armType14 = "";
		[ProtoMember(17)] public string armType15 = "";
		[ProtoMember(18)] public string armType16 = "";
		[ProtoMember(19)] public string armType17 = "";
		[ProtoMember(20)] public string armType18 = "";
		[ProtoMember(21)] public string armType19 = "";
	}
}
