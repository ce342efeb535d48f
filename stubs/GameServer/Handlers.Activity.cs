// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Activity area: daily sign-in, cumulative login, VIP gifts, timed activities, the tutorial steps and payment.
// Rewards come from the game's config tables (loginGiftConfig, vipGiftConfig, adduploginGiftConfig, vipConfig);
// the timed activities from the small config below. Reward gold is gold2 (gold1 is bought gold only).
using System;
using System.Collections.Generic;
using System.Linq;
using m;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		public class ActivityItem
		{
			public int Id, Type, Energy, Stage;	// Type 0: a reward taken once a day, 1: a stage (the battle issue runs it)
			public string Name, Desc;
		}

		public class Activity
		{
			public int Id;
			public string Name, Desc;
			public ActivityItem[] Items;
		}

		/// <summary>The timed activities; each is open for the current server day.</summary>
		public static readonly Activity[] Activities =
		{
			new Activity { Id = 1, Name = "Energy Feast", Desc = "Free energy at meal times.", Items = new[]
			{
				new ActivityItem { Id = 1, Name = "Lunch", Desc = "30 energy", Energy = 30 },
				new ActivityItem { Id = 2, Name = "Dinner", Desc = "30 energy", Energy = 30 },
			} },
			new Activity { Id = 2, Name = "Pirate Isle", Desc = "Drive the pirates off the isle.", Items = new[]
			{
				new ActivityItem { Id = 1, Type = 1, Name = "Pirate Cove", Desc = "Stage battle", Stage = 1 },
				new ActivityItem { Id = 2, Type = 1, Name = "Pirate Fort", Desc = "Stage battle", Stage = 2 },
			} },
		};

		List<ContSignData> m_signDays;
		List<VipGiftData> m_vipGifts;
		List<AccumulateLoginGiftData> m_accuGifts;
		List<vipConfig> m_vipLevels;

		/// <summary>The server day of a time (days start at 0:00 UTC+8, as the client counts them).</summary>
		public static int Day(long ms)
		{
			return (int)((ms / 3600000 + 8) / 24);
		}

		public static int Today()
		{
			return Day(NowMs());
		}

		partial void RegisterActivityHandlers()
		{
			m_handlers[(int)S2CCommandIndex.AccReceive] = OnContSignReceive;
			m_handlers[(int)S2CCommandIndex.AccLoginReceive] = OnAccumulateLoginReceive;
			m_handlers[(int)S2CCommandIndex.ReceiveVipGift] = OnVipGiftReceive;
			m_handlers[(int)S2CCommandIndex.NormalTaskGet] = OnNormalActGet;
			m_handlers[(int)S2CCommandIndex.NormalTaskGetItem] = OnNormalActGetItem;
			m_handlers[(int)S2CCommandIndex.NormalTaskGetEnergy] = OnNormalActGetReward;
			// Stage battles are the battle area's: RegisterBattleHandlers runs later and replaces this
			// stand-in, which only answers (with the activity's items) so that the client is not left waiting.
			m_handlers[(int)S2CCommandIndex.NormalTaskEnterStage] = OnNormalActEnterStage;
			m_handlers[(int)S2CCommandIndex.GuideIndex] = OnGuideNext;
			m_handlers[(int)S2CCommandIndex.BillingReq] = OnBilling;
			m_signDays = Table<loginGiftConfig, ContSignData>("loginGiftConfig", (r, d) => d.SetData(r));
			m_vipGifts = Table<vipGiftConfig, VipGiftData>("vipGiftConfig", (r, d) => d.SetData(r));
			m_accuGifts = Table<adduploginGiftConfig, AccumulateLoginGiftData>("adduploginGiftConfig", (r, d) => d.SetData(r));
			m_vipLevels = Table<vipConfig, vipConfig>("vipConfig", null);
		}

		// The rows of a config table of the game as the client's own data classes.
		List<D> Table<R, D>(string name, Action<R, D> set) where D : new()
		{
			List<D> list = new List<D>();
			foreach (R r in Table<R>(Options, name))
			{
				if (set == null)
				{
					list.Add((D)(object)r);
					continue;
				}
				D d = new D();
				set(r, d);
				list.Add(d);
			}
			return list;
		}

		/// <summary>On entering the game: a new day counts one more login (the run of consecutive days
		/// restarts after a missed day or after the last sign-in day), and reached cumulative rewards are offered.</summary>
		partial void EnterGameActivity(Player p)
		{
			ContSignProto s = p.Char.contSign;
			int today = Today();
			if (today != p.LastLoginDay)
			{
				bool run = p.LastLoginDay == today - 1 && s.consecutiveNum < m_signDays.Count;
				s.consecutiveNum = run ? s.consecutiveNum + 1 : 1;
				if (!run)
				{
					s.consecutiveReceiveFlag = 0;
				}
				s.cumulativeNum++;
				p.LastLoginDay = today;
			}
			s.cumulativeRewardNum = AccuReached(s.cumulativeNum) - p.AccuLoginTaken;
		}

		int AccuReached(int days)
		{
			return m_accuGifts.FindAll(g => g.days <= days).Count;
		}

		void OnContSignReceive(Connection c, ProtoMessage msg)
		{
			int day = ((IntValueProto)msg.Data).value;
			ContSignProto s = c.Player.Char.contSign;
			if (day < 0 || day >= s.consecutiveNum || day >= m_signDays.Count || (s.consecutiveReceiveFlag & (1 << day)) != 0)
			{
				c.Send(MessageTypeDefine.S2C_CONTSIGN_DATA, s);
				return;
			}
			s.consecutiveReceiveFlag |= 1 << day;
			ContSignData d = m_signDays[day];
			Grant(c, d.m_rewardSilver, d.m_rewardGold, d.m_rewardEnergy, d.m_rewardExp, ItemReward.ParseCards(d.m_rewardCard));
			c.Send(MessageTypeDefine.S2C_CONTSIGN_REWARD, new IntValueProto { value = day });
		}

		void OnAccumulateLoginReceive(Connection c, ProtoMessage msg)
		{
			Player p = c.Player;
			ContSignProto s = p.Char.contSign;
			int reached = AccuReached(s.cumulativeNum);
			if (reached <= p.AccuLoginTaken)
			{
				c.Send(MessageTypeDefine.S2C_CONTSIGN_DATA, s);
				return;
			}
			for (int i = p.AccuLoginTaken; i < reached; i++)
			{
				AccumulateLoginGiftData g = m_accuGifts[i];
				Grant(c, g.silver, g.gold, 0, 0, new[] { g.rewardCard });
			}
			p.AccuLoginTaken = reached;
			s.cumulativeRewardNum = 0;
			c.Send(MessageTypeDefine.S2C_ACCUMULATE_LOGIN_REWARD, null);
		}

		void OnVipGiftReceive(Connection c, ProtoMessage msg)
		{
			int level = ((IntValueProto)msg.Data).value;
			EnterGameCharProto ch = c.Player.Char;
			if (level >= 0 && level <= ch.vip.level && level < m_vipGifts.Count && (ch.vipGift & (1 << level)) == 0)
			{
				ch.vipGift |= 1 << level;
				VipGiftData g = m_vipGifts[level];
				Grant(c, g.m_RewardSilver, g.m_RewardGold, g.m_rewardEnergy, g.m_RewardExp, g.m_rewardCard);
			}
			c.Send(MessageTypeDefine.S2C_VIP_GIFT_RECEIVE, new IntValueProto { value = ch.vipGift });
		}

		void OnNormalActGet(Connection c, ProtoMessage msg)
		{
			long now = NowMs();
			long end = ((long)(Day(now) + 1) * 24 - 8) * 3600000;
			NormalActivitiesProto info = new NormalActivitiesProto { serverTime = now };
			foreach (Activity a in Activities)
			{
				info.activities.Add(new NormalActivityProto { id = a.Id, name = a.Name, desc = a.Desc, endTime = end });
			}
			c.Send(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITIES_INFO, info);
		}

		void OnNormalActGetItem(Connection c, ProtoMessage msg)
		{
			Activity a = Array.Find(Activities, x => x.Id == ((IntValueProto)msg.Data).value);
			if (a == null)
			{
				OnNormalActGet(c, msg);
				return;
			}
			SendActivityItems(c, a);
			c.Send(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_OPERATE_TIME, new LongValueProto { value = NowMs() });
		}

		void SendActivityItems(Connection c, Activity a)
		{
			NormalActivityItemsProto info = new NormalActivityItemsProto { activityId = a.Id };
			foreach (ActivityItem it in a.Items)
			{
				info.items.Add(new NormalActivityItemProto { id = it.Id, name = it.Name, desc = it.Desc, type = it.Type, state = ActivityTaken(c.Player, a.Id, it.Id) ? 1 : 0 });
			}
			c.Send(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_ITEMS_INFO, info);
		}

		void OnNormalActEnterStage(Connection c, ProtoMessage msg)
		{
			EnterActivityStageProto p = (EnterActivityStageProto)msg.Data;
			Log("GameServer: activity stage " + p.activityId + "/" + p.itemId + " asked; no battle area here");
			Activity a = Array.Find(Activities, x => x.Id == p.activityId);
			if (a != null) SendActivityItems(c, a);
			else OnNormalActGet(c, msg);
		}

		static bool ActivityTaken(Player p, int activityId, int itemId)
		{
			if (p.ActivityDay != Today())
			{
				p.ActivityDay = Today();
				p.ActivityTaken.Clear();
			}
			return p.ActivityTaken.Contains(activityId * 1000L + itemId);
		}

		void OnNormalActGetReward(Connection c, ProtoMessage msg)
		{
			VariableValueProto v = (VariableValueProto)msg.Data;
			Activity a = Array.Find(Activities, x => x.Id == v.id);
			ActivityItem it = a != null ? Array.Find(a.Items, x => x.Id == v.value) : null;
			if (it == null || it.Type != 0 || ActivityTaken(c.Player, a.Id, it.Id))
			{
				if (a != null) SendActivityItems(c, a);
				else OnNormalActGet(c, msg);
				return;
			}
			c.Player.ActivityTaken.Add(a.Id * 1000L + it.Id);
			Grant(c, 0, 0, it.Energy, 0, null);
			c.Send(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_GOTTEN, new VariableValueProto { id = a.Id, value = it.Id });
		}

		/// <summary>A running tutorial moves to the step the client asks for; past the last step it ends (0). The
		/// draw step comes with the price of one draw from the first pack of the draw list (the highest priority).</summary>
		void OnGuideNext(Connection c, ProtoMessage msg)
		{
			int next = ((IntValueProto)msg.Data).value;
			EnterGameCharProto ch = c.Player.Char;
			if (ch.guideStep != 0)
			{
				ch.guideStep = next > NewGuideUI.StepCount ? 0 : next;
				if (ch.guideStep == NewGuideUI.DrawStep)
				{
					CardbagConfig bag = Rows<CardbagConfig>("CardbagConfig").FindAll(b => b.show == 0).OrderByDescending(b => b.priority).First();
					int silver = DrawPrice(bag.id, 0);
					Grant(c, silver, silver > 0 ? 0 : DrawPrice(bag.id, 1), 0, 0, null);
				}
			}
			c.Send(MessageTypeDefine.S2C_NEW_GUIDE_STEP_CHANGE, new IntValueProto { value = ch.guideStep });
		}

		/// <summary>Credits the recorded, not yet credited orders of the account: gold1 (doubled on the
		/// first top-up ever) and the paid gold as VIP exp.</summary>
		void OnBilling(Connection c, ProtoMessage msg)
		{
			EnterGameCharProto ch = c.Player.Char;
			int gold = 0, paid = 0;
			foreach (Order o in Orders)
			{
				if (o.Passport == c.Passport && !o.Credited)
				{
					o.Credited = true;
					gold += (ch.vip.exp == 0 && paid == 0) ? o.Gold * 2 : o.Gold;
					paid += o.Gold;
				}
			}
			if (paid == 0)
			{
				return;
			}
			int today = Today();
			ch.vip.lastDayExp = ch.vip.lastExpDay == today ? ch.vip.lastDayExp + paid : paid;
			ch.vip.lastExpDay = today;
			ch.vip.exp += paid;
			foreach (vipConfig v in m_vipLevels)
			{
				if (v.gold <= ch.vip.exp && v.vipLvl > ch.vip.level) ch.vip.level = v.vipLvl;
			}
			c.Send(MessageTypeDefine.S2C_VIP_CHANGE, ch.vip);
			ch.gold1 += gold;
			c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE, new IntValueProto { value = ch.gold1 });
		}

		void Grant(Connection c, int silver, int gold, int energy, int exp, VipGiftData.RewardData[] cards)
		{
			Player p = c.Player;
			EnterGameCharProto ch = p.Char;
			if (silver > 0)
			{
				ch.silver += silver;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			}
			if (gold > 0)
			{
				ch.gold2 += gold;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, new IntValueProto { value = ch.gold2 });
			}
			if (energy > 0)
			{
				ch.energy += energy;
				c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });
			}
			if (exp > 0)
			{
				AddExp(c, exp);
			}
			foreach (VipGiftData.RewardData rd in cards ?? new VipGiftData.RewardData[0])
			{
				if (rd == null || rd.num <= 0)
				{
					continue;
				}
				if (rd.type == 0)
				{
					for (int i = 0; i < rd.num; i++)
					{
						c.Send(MessageTypeDefine.S2C_CARD_ADD, p.AddCard(rd.id, Math.Max(1, rd.level)));
					}
					continue;
				}
				ItemProto item = ch.items.items.Find(x => x.id == rd.id);
				if (item == null)
				{
					item = new ItemProto { id = rd.id };
					ch.items.items.Add(item);
				}
				item.num += rd.num;
				c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = item.id, value = item.num });
			}
		}
	}
}
