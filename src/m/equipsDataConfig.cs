/*
 * Protobuf-net contract for one equipment definition row. As in the card contract, the ProtoMember
 * numbers are the wire tags and must stay fixed for existing data to load.
 */
using ProtoBuf;

namespace m
{
	// Equipment definition.
	[ProtoContract]
	public class equipsDataConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string EquipName = "";
		[ProtoMember(3)] public string EquipIcon = "";
		[ProtoMember(4)] public int ColorLvl;
		[ProtoMember(5)] public int maxLvl;
		[ProtoMember(6)] public float baseattack;
		[ProtoMember(7)] public float attackfactor;
		[ProtoMember(8)] public float EquipsGrow;
		[ProtoMember(9)] public string ExtractionItem = "";
		[ProtoMember(10)] public int ExtractionLvl;
		[ProtoMember(11)] public float baselife;
		[ProtoMember(12)] public float lifefactor;
		/// <summary>
		/// Most stats come as a base value followed by a Grow value.
		/// </summary>
		[ProtoMember(13)] public float cri;
		[ProtoMember(14)] public float CRIGrow;
		[ProtoMember(15)] public float ten;
		[ProtoMember(16)] public float TENGrow;
		[ProtoMember(17)] public float hit;
		[ProtoMember(18)] public float HITGrow;
		[ProtoMember(19)] public float dod;
		[ProtoMember(20)] public float DODGrow;
		[ProtoMember(21)] public float damResPBase;
		[ProtoMember(22)] public float damResPGrow;
		[ProtoMember(23)] public float damResMBase;
		[ProtoMember(24)] public float damResMGrow;
		[ProtoMember(25)] public float cureUpBase;
		[ProtoMember(26)] public float cureUpGrow;
		[ProtoMember(27)] public int Weights;
		/// <summary>
		/// Five build steps, each a float coefficient followed by an int exp, tagged 28 to 37 in
		/// step order.
		/// </summary>
		[ProtoMember(28)] public float Build1Coefficient;
		[ProtoMember(29)] public int Build1Exp;
		[ProtoMember(30)] public float Build2Coefficient;
		[ProtoMember(31)] public int Build2Exp;
		[ProtoMember(32)] public float Build3Coefficient;
		[ProtoMember(33)] public int Build3Exp;
		[ProtoMember(34)] public float Build4Coefficient;
		[ProtoMember(35)] public int Build4Exp;
		[ProtoMember(36)] public float Build5Coefficient;
		[ProtoMember(37)] public int Build5Exp;
		/// <summary>
		/// Two origin entries of name, type and id strings, laid out as in CardDataConfig.
		/// </summary>
		[ProtoMember(38)] public string originName1 = "";
		[ProtoMember(39)] public string originType1 = "";
		[ProtoMember(40)] public string originId1 = "";
		[ProtoMember(41)] public string originName2 = "";
		[ProtoMember(42)] public string originType2 = "";
		[ProtoMember(43)] public string originId2 = "";
	}
}
