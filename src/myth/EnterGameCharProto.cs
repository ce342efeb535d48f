/*
 * Protocol-buffer snapshot of a whole character. It holds currencies, level, and daily counters
 * each paired with the day they were last reset. It also nests messages for cards, items, stages,
 * formation, VIP, sign-in, equipment, five buildings, quests, PvP targets and the current stage.
 * Nested fields stay null when they are absent from the data, so readers must check them before
 * use.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EnterGameCharProto
	{
		[ProtoMember(1)] public int cid;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int gold1;
		[ProtoMember(4)] public int gold2;
		[ProtoMember(5)] public int silver;
		[ProtoMember(6)] public int energy;
		[ProtoMember(7)] public int lv;
		[ProtoMember(8)] public int exp;
		[ProtoMember(9)] public int vipGift;
		/// <summary>
		/// Each daily count here sits next to its own last-day field, and the two must be read and
		/// updated together.
		/// </summary>
		[ProtoMember(10)] public int goldExchangeCount;
		[ProtoMember(11)] public int lastGoldExchangeDay;
		[ProtoMember(12)] public int buyEnergyCount;
		[ProtoMember(13)] public int lastBuyEnergyDay;
		[ProtoMember(14)] public CardsProto cards;
		[ProtoMember(15)] public ItemsProto items;
		[ProtoMember(16)] public StagesProto stages;
		[ProtoMember(17)] public SandboxProto sandbox;
		[ProtoMember(18)] public VipProto vip;
		[ProtoMember(19)] public ContSignProto contSign;
		[ProtoMember(20)] public EquipsProto equips;
		/// <summary>
		/// The five buildings share one type, a list of integers, and are told apart only by tags
		/// 21 to 25.
		/// </summary>
		[ProtoMember(21)] public IntValuesProto training;
		[ProtoMember(22)] public IntValuesProto barrack;
		[ProtoMember(23)] public IntValuesProto ordnance;
		[ProtoMember(24)] public IntValuesProto council;
		[ProtoMember(25)] public IntValuesProto mine;
		[ProtoMember(26)] public QuestsProto quests;
		[ProtoMember(27)] public HegemonyTargetsProto hegemonyTargets;
		[ProtoMember(28)] public int token;
		[ProtoMember(29)] public int rankExp;
		[ProtoMember(30)] public int rankLv;
		[ProtoMember(31)] public int maxPower;
		[ProtoMember(32)] public int refreshHegemonyCount;
		[ProtoMember(33)] public int lastRefreshHegemonyDay;
		[ProtoMember(34)] public int lastHegemonyPayDay;
		/// <summary>
		/// The time here is 64-bit, unlike the 32-bit day fields above.
		/// </summary>
		[ProtoMember(35)] public long currentTime;
		[ProtoMember(36)] public StageStateProto stageState;
		[ProtoMember(37)] public int guideStep;
	}
}
