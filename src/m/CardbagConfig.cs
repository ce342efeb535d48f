/*
 * Protobuf-net contract for one card pack row of the shop.
 */
using ProtoBuf;

namespace m
{
	// Card pack of the shop (show 0 = listed).
	[ProtoContract]
	public class CardbagConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name = "";
		[ProtoMember(3)] public string desc = "";
		[ProtoMember(4)] public string icon = "";
		/// <summary>
		/// The single prices and the continus prices are separate fields, each with a silver and a
		/// gold amount.
		/// </summary>
		[ProtoMember(5)] public int silver;
		[ProtoMember(6)] public int gold;
		[ProtoMember(7)] public int continusSilver;
		[ProtoMember(8)] public int continusGold;
		[ProtoMember(9)] public int show;
		[ProtoMember(10)] public int priority;
	}
}
