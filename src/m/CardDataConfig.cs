/*
 * Protobuf-net contract for one card definition row, read from serialized config data. Each
 * ProtoMember number is the field's wire tag, so a field can be renamed freely, but changing or
 * reusing a number makes existing data land in the wrong field.
 */
using ProtoBuf;

namespace m
{
	// Card definition.
	[ProtoContract]
	public class CardDataConfig
	{
		[ProtoMember(1)] public int id;
		/// <summary>
		/// The "" initializers keep string fields empty rather than null when a row leaves them
		/// out.
		/// </summary>
		[ProtoMember(2)] public string cardName = "";
		[ProtoMember(3)] public string cardIcon = "";
		[ProtoMember(4)] public int group;
		[ProtoMember(5)] public int starLvl;
		[ProtoMember(6)] public int zhuanVal;
		[ProtoMember(7)] public int maxLvl;
		[ProtoMember(8)] public int maxstarLv;
		[ProtoMember(9)] public int leadership;
		[ProtoMember(10)] public string cardTypeName = "";
		[ProtoMember(11)] public int cardTypeid;
		[ProtoMember(12)] public string cardTypeDesc = "";
		[ProtoMember(13)] public string title = "";
		[ProtoMember(14)] public int wu;
		[ProtoMember(15)] public int zhi;
		[ProtoMember(16)] public int ti;
		[ProtoMember(17)] public int baselife;
		[ProtoMember(18)] public int attackfactor;
		[ProtoMember(19)] public int lifefactor;
		[ProtoMember(20)] public int baseattack;
		/// <summary>
		/// These four stats are read as floats, while the other stats are ints.
		/// </summary>
		[ProtoMember(21)] public float cri;
		[ProtoMember(22)] public float ten;
		[ProtoMember(23)] public float hit;
		[ProtoMember(24)] public float dod;
		[ProtoMember(25)] public string zhanName = "";
		[ProtoMember(26)] public string zhanDesc = "";
		[ProtoMember(27)] public int zhanPeriod;
		[ProtoMember(28)] public int zhanPrepare;
		[ProtoMember(29)] public string personSkillDesc = "";
		[ProtoMember(30)] public int mainSkillID;
		[ProtoMember(31)] public string mainSkillName = "";
		[ProtoMember(32)] public string mainSkillDesc = "";
		[ProtoMember(33)] public int zhuanTarget;
		[ProtoMember(34)] public int basePrice;
		[ProtoMember(35)] public int priceFactor;
		/// <summary>
		/// Two origin entries, each made of a name, a type and an id, all kept as strings.
		/// </summary>
		[ProtoMember(36)] public string originName1 = "";
		[ProtoMember(37)] public string originType1 = "";
		[ProtoMember(38)] public string originId1 = "";
		[ProtoMember(39)] public string originName2 = "";
		[ProtoMember(40)] public string originType2 = "";
		[ProtoMember(41)] public string originId2 = "";
		[ProtoMember(42)] public string cardExplain = "";
		/// <summary>
		/// Each of these is held as a single string per row.
		/// </summary>
		[ProtoMember(43)] public string needCard = "";
		[ProtoMember(44)] public string needItem = "";
	}
}
