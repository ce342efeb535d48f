/*
 * Protobuf-net contract for the diamond slot row of one card.
 */
using ProtoBuf;

namespace m
{
	// Diamond slots of a card: equipment id per slot by colour tier, -1 empty.
	[ProtoContract]
	public class CardSlotConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string cardName = "";
		/// <summary>
		/// Six colour tiers of four slots each, tagged 3 to 26 in the tier order White, Green,
		/// Blue, Orange, Red, Purple, with slots 1 to 4 in order within each tier; a new field
		/// needs a tag after 26.
		/// </summary>
		[ProtoMember(3)] public int White1Slot;
		[ProtoMember(4)] public int White2Slot;
		[ProtoMember(5)] public int White3Slot;
		[ProtoMember(6)] public int White4Slot;
		[ProtoMember(7)] public int Green1Slot;
		[ProtoMember(8)] public int Green2Slot;
		[ProtoMember(9)] public int Green3Slot;
		[ProtoMember(10)] public int Green4Slot;
		[ProtoMember(11)] public int Blue1Slot;
		[ProtoMember(12)] public int Blue2Slot;
		[ProtoMember(13)] public int Blue3Slot;
		[ProtoMember(14)] public int Blue4Slot;
		[ProtoMember(15)] public int Orange1Slot;
		[ProtoMember(16)] public int Orange2Slot;
		[ProtoMember(17)] public int Orange3Slot;
		[ProtoMember(18)] public int Orange4Slot;
		[ProtoMember(19)] public int Red1Slot;
		[ProtoMember(20)] public int Red2Slot;
		[ProtoMember(21)] public int Red3Slot;
		[ProtoMember(22)] public int Red4Slot;
		[ProtoMember(23)] public int Purple1Slot;
		[ProtoMember(24)] public int Purple2Slot;
		[ProtoMember(25)] public int Purple3Slot;
		[ProtoMember(26)] public int Purple4Slot;
	}
}
