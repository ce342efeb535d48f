// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Home area: buying energy, the golden hand (gold for silver), quests and gift codes. The rules read the
// game's config tables (tpcostsConfig, othersConfig, lvGolds, QuestConfig) as the client does.
using System;
using System.Collections.Generic;
using System.IO;
using myth;
using ProjectM.Network;
using m_client_proto;

namespace GameServer
{
	public partial class Server
	{
		// Quest conditions (QuestConfig.condition): the actions of this area that count.
		public const int QuestBuyEnergy = 1;
		public const int QuestGoldHand = 2;
		public const int QuestCoupon = 3;

		// Gift codes: code -> (silver, gold). Each player may use each code once.
		static readonly Dictionary<string, int[]> s_Coupons = new Dictionary<string, int[]>
		{
			{ "WELCOME", new[] { 2000, 20 } },
			{ "KDSG2014", new[] { 5000, 0 } },
		};

		static readonly Dictionary<string, object> s_Tables = new Dictionary<string, object>();

		/// <summary>The rows of config table ClientProto/name.protodata (empty if absent).</summary>
		internal static List<T> Table<T>(ServerOptions o, string name)
		{
			string path = Path.Combine(o.ResourcesPath, "ClientProto", name + ".protodata");
			lock (s_Tables)
			{
				object t;
				if (!s_Tables.TryGetValue(path, out t))
				{
					List<T> rows = new List<T>();
					if (File.Exists(path))
					{
						ProtoData<T> data = new ProtoData<T>(File.ReadAllBytes(path));
						for (int i = 0; i < data.Count; i++)
							rows.Add(data[i]);
					}
					s_Tables[path] = t = rows;
				}
				return (List<T>)t;
			}
		}

		partial void RegisterHomeHandlers()
		{
			m_handlers[(int)S2CCommandIndex.BuyEnergy] = OnBuyEnergy;
			m_handlers[(int)S2CCommandIndex.SysRecyleCoinToInfinit] = OnGoldExchange;
			m_handlers[(int)S2CCommandIndex.QuestFinish] = OnQuestSubmit;
			m_handlers[(int)S2CCommandIndex.GetCDkeyReward] = OnCoupon;
		}

		int OtherValue(int id, int def)
		{
			foreach (m.othersConfig r in Table<m.othersConfig>(Options, "othersConfig"))
				if (r.id == id)
					return (int)r.Value;
			return def;
		}


		/// <summary>The energy price of buy number "times" as OtherDataManager.GetEnergyCostDataByTimes finds it.</summary>
		int EnergyPrice(int times)
		{
			foreach (m.tpcostsConfig r in Table<m.tpcostsConfig>(Options, "tpcostsConfig"))
				if (r.buyTimes >= times)
					return r.buyPrice;
			return -1;
		}

		/// <summary>The free buys of a VIP level, as OtherDataManager.GetEnergyCostData picks its row.</summary>
		int FreeEnergyBuys(int vipLevel)
		{
			List<m.tpcostsConfig> rows = Table<m.tpcostsConfig>(Options, "tpcostsConfig");
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i].vipLevel > vipLevel)
					return i > 0 ? rows[i - 1].buyTimes : 0;
				if (vipLevel == rows.Count)
					return rows[rows.Count - 1].buyTimes;
			}
			return 0;
		}

		void SendGold(Connection c, int gold1Before, int gold2Before)
		{
			if (c.Player.Char.gold1 != gold1Before)
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE, new IntValueProto { value = c.Player.Char.gold1 });
			if (c.Player.Char.gold2 != gold2Before)
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, new IntValueProto { value = c.Player.Char.gold2 });
		}

		/// <summary>Takes gold (gold2, the earned gold, first, then gold1, the bought gold) and sends the changes;
		/// false when there is not enough.</summary>
		bool TakeGold(Connection c, int cost)
		{
			EnterGameCharProto ch = c.Player.Char;
			if (cost > c.Player.Gold)
				return false;
			int g1 = ch.gold1, g2 = ch.gold2;
			int fromGold2 = Math.Min(cost, ch.gold2);
			ch.gold2 -= fromGold2;
			ch.gold1 -= cost - fromGold2;
			SendGold(c, g1, g2);
			return true;
		}

		void GiveSilverGold(Connection c, int silver, int gold)
		{
			EnterGameCharProto ch = c.Player.Char;
			if (silver != 0)
			{
				ch.silver += silver;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			}
			if (gold != 0)
			{
				// Rewards are earned gold (gold2); a rise of gold1 is a top-up to the client.
				ch.gold2 += gold;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, new IntValueProto { value = ch.gold2 });
			}
		}

		/// <summary>Counts an action of a quest condition and marks the quests it completes finished.</summary>
		void CountQuestAction(Connection c, int condition)
		{
			Player p = c.Player;
			int n;
			p.QuestCounts.TryGetValue(condition, out n);
			p.QuestCounts[condition] = ++n;
			foreach (QuestProto q in p.Char.quests.quests)
			{
				if (q.finished)
					continue;
				m.QuestConfig cfg = Table<m.QuestConfig>(Options, "QuestConfig").Find(r => r.id == q.questId);
				if (cfg != null && cfg.condition == condition && n >= cfg.target)
				{
					q.finished = true;
					c.Send(MessageTypeDefine.S2C_QUEST_FINISH, new IntValueProto { value = q.questId });
				}
			}
		}

		void OnBuyEnergy(Connection c, ProtoMessage msg)
		{
			EnterGameCharProto ch = c.Player.Char;
			int today = Today();
			if (ch.lastBuyEnergyDay != today)
			{
				ch.buyEnergyCount = 0;
				ch.lastBuyEnergyDay = today;
			}
			bool ok = ch.buyEnergyCount < OtherValue(2, 20);
			if (ok && FreeEnergyBuys(ch.vip.level) <= ch.buyEnergyCount)
			{
				int price = EnergyPrice(ch.buyEnergyCount + 1);
				ok = price >= 0 && TakeGold(c, price);
			}
			if (ok)
			{
				ch.energy += OtherValue(1, 60);
				ch.buyEnergyCount++;
			}
			// A refused buy still gets the energy notice (unchanged), so the client's wait ends.
			c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });
			if (ok)
			{
				c.Send(MessageTypeDefine.S2C_BUY_ENERGY_SUCCESS, new CountChangeProto { count = ch.buyEnergyCount, lastday = ch.lastBuyEnergyDay });
				CountQuestAction(c, QuestBuyEnergy);
			}
		}

		void OnGoldExchange(Connection c, ProtoMessage msg)
		{
			EnterGameCharProto ch = c.Player.Char;
			int today = Today();
			if (ch.lastGoldExchangeDay != today)
			{
				ch.goldExchangeCount = 0;
				ch.lastGoldExchangeDay = today;
			}
			List<m.lvGolds> golds = Table<m.lvGolds>(Options, "lvGolds");
			int silver = ch.lv >= 1 && ch.lv <= golds.Count ? (int)(golds[ch.lv - 1].Golds * (float)OtherValue(14, 1)) : 0;
			if (silver <= 0 || ch.goldExchangeCount >= OtherValue(15, 10) || !TakeGold(c, GoldenHandUI.GoldCost))
			{
				// Refused: the unchanged silver ends the client's wait.
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
				return;
			}
			ch.goldExchangeCount++;
			GiveSilverGold(c, silver, 0);
			c.Send(MessageTypeDefine.S2C_GOLD_EXCHANGE_SILVER_SUCCESS, new CountChangeProto { count = ch.goldExchangeCount, lastday = today });
			CountQuestAction(c, QuestGoldHand);
		}

		void OnQuestSubmit(Connection c, ProtoMessage msg)
		{
			IntValueProto p = msg.Data as IntValueProto;
			Log("GameServer: " + c.Player.Name + " claims quest " + (p != null ? p.value : -1));
			List<QuestProto> quests = c.Player.Char.quests.quests;
			QuestProto q = p != null ? quests.Find(x => x.questId == p.value) : null;
			m.QuestConfig cfg = q != null ? Table<m.QuestConfig>(Options, "QuestConfig").Find(r => r.id == q.questId) : null;
			if (q == null || !q.finished || cfg == null)
			{
				// Nothing to claim: an empty quest list answers (no change).
				c.Send(MessageTypeDefine.S2C_ADD_QUEST, new QuestsProto());
				return;
			}
			quests.Remove(q);
			if (cfg.rewardType == 0)
			{
				for (int i = 0; i < Math.Max(1, cfg.rewardNum); i++)
					c.Send(MessageTypeDefine.S2C_CARD_ADD, c.Player.AddCard(cfg.rewardId, 1));
			}
			else
			{
				GiveSilverGold(c, cfg.rewardType == 1 ? cfg.rewardNum : 0, cfg.rewardType == 2 ? cfg.rewardNum : 0);
			}
			c.Send(MessageTypeDefine.S2C_QUEST_SUBMITTED, new IntValueProto { value = q.questId });
		}

		void OnCoupon(Connection c, ProtoMessage msg)
		{
			StringValueProto p = msg.Data as StringValueProto;
			string code = p != null && p.value != null ? p.value.Trim().ToUpperInvariant() : "";
			int[] reward;
			if (!s_Coupons.TryGetValue(code, out reward) || !c.Player.UsedCoupons.Add(code))
			{
				c.Send(MessageTypeDefine.S2C_COUPON_GET_ERROR, null);
				return;
			}
			GiveSilverGold(c, reward[0], reward[1]);
			c.Send(MessageTypeDefine.S2C_COUPON_GET_SUCCESS, null);
			CountQuestAction(c, QuestCoupon);
		}
	}
}
