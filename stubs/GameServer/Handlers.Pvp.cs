// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// PvP requests: hegemony targets, fights, daily pay, tokens, and the beach-head (buildings, mine,
// occupation, conquest, resistance, freedom). Replies are computed from the stored players.
using System;
using System.Collections.Generic;
using System.Linq;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		// Rules of this stand-in (the game tables hold no such values).
		const int HegemonyTargetCount = 3, BaseTargetCount = 3, MaxBuildCards = 5, MaxRankLevel = 10;
		const int RankExpPerLevel = 20, RankExpPerToken = 10;	// a won fight: exp per token spent
		const int WinSilverPerRank = 100;			// a won fight: silver per target rank level
		const int PaySilverPerRank = 500, PayGoldPerRank = 1;	// daily pay per own rank level
		const int MineSilverPerLevelHour = 100;		// mine silver an hour per level of its cards
		const double OccupierShare = 0.3;			// part of a held base's mine for its holder
		const long OccupyMs = 8 * 3600 * 1000L;
		// Rows of othersConfig read here.
		const int OtherTokensMax = 5, OtherTokenSeconds = 6, OtherRefreshGold = 7, OtherPvpLevel = 18, OtherBeachLevel = 19;

		float[] m_others;
		List<m.pvpcostsConfig> m_tokenCosts;
		Dictionary<int, m.CardDataConfig> m_cardRows;

		partial void RegisterPvpHandlers()
		{
			// Negative values ask for a ranking board: the area that answers them may have registered first.
			Action<Connection, ProtoMessage> boards;
			m_handlers.TryGetValue((int)S2CCommandIndex.RefreshHegGoal, out boards);
			m_handlers[(int)S2CCommandIndex.RefreshHegGoal] = (c, msg) =>
			{
				int n = ((IntValueProto)msg.Data).value;
				if (n >= 0) OnHegemonyRefresh(c);
				else if (boards != null) boards(c, msg);
				else OnRankingBoard(c, n);
			};
			m_handlers[(int)S2CCommandIndex.WarOneToken] = (c, msg) => OnHegemonyFight(c, msg, 1);
			m_handlers[(int)S2CCommandIndex.WarThreeToken] = (c, msg) => OnHegemonyFight(c, msg, 3);
			m_handlers[(int)S2CCommandIndex.HegGetWage] = OnHegemonyGetPay;
			m_handlers[(int)S2CCommandIndex.BuyToken] = OnBuyToken;
			m_handlers[(int)S2CCommandIndex.QiangbiOp] = (c, msg) => OnDeploy(c, msg, c.Player.Char.training, MessageTypeDefine.S2C_PVP_SET_WALL_SUCCESS);
			m_handlers[(int)S2CCommandIndex.ZhanWeiOp] = (c, msg) => OnDeploy(c, msg, c.Player.Char.barrack, MessageTypeDefine.S2C_PVP_SET_BARRACK_SUCCESS);
			m_handlers[(int)S2CCommandIndex.WubinOp] = (c, msg) => OnDeploy(c, msg, c.Player.Char.ordnance, MessageTypeDefine.S2C_PVP_SET_ORDNANCE_SUCCESS);
			m_handlers[(int)S2CCommandIndex.WeiyuanOp] = (c, msg) => OnDeploy(c, msg, c.Player.Char.council, MessageTypeDefine.S2C_PVP_SET_COUNCIL_SUCCESS);
			m_handlers[(int)S2CCommandIndex.ZhongliOp] = (c, msg) => OnDeploy(c, msg, c.Player.Char.mine, MessageTypeDefine.S2C_PVP_SET_MINE_SUCCESS);
			m_handlers[(int)S2CCommandIndex.KuangshiInfo] = (c, msg) => { Touch(c); c.Send(MessageTypeDefine.S2C_PVP_MINE_INCOME, MineIncome(c.Player)); };
			m_handlers[(int)S2CCommandIndex.KuangshiShouhuo] = OnHarvestOwn;
			m_handlers[(int)S2CCommandIndex.HuodeShouhuo] = OnHarvestCape;
			m_handlers[(int)S2CCommandIndex.JuntuanXinxi] = (c, msg) => { Touch(c); c.Send(MessageTypeDefine.S2C_PVP_OCCUPY, OccupyOf(c.Player)); };
			m_handlers[(int)S2CCommandIndex.DenShanXinxi] = OnBaseTargets;
			m_handlers[(int)S2CCommandIndex.DenShanOne] = OnBaseAttack;
			m_handlers[(int)S2CCommandIndex.DenShanOneResist] = (c, msg) => OnResist(c, 1);
			m_handlers[(int)S2CCommandIndex.DenShanThreeResist] = (c, msg) => OnResist(c, 3);
		}

		#region hegemony

		void OnHegemonyRefresh(Connection c)
		{
			Touch(c);
			EnterGameCharProto ch = c.Player.Char;
			List<HegemonyTargetProto> targets = ch.hegemonyTargets.targets;
			// An empty list, or one whose targets are all beaten, is renewed for free.
			bool free = targets.TrueForAll(t => t.status == 1);
			if (ch.lv >= Other(OtherPvpLevel) && (free || TakeGold(c, (int)Other(OtherRefreshGold))))
			{
				int today = Day(NowMs());
				if (ch.lastRefreshHegemonyDay != today)
				{
					ch.lastRefreshHegemonyDay = today;
					ch.refreshHegemonyCount = 0;
				}
				if (targets.Count > 0)
				{
					ch.refreshHegemonyCount++;
				}
				targets.Clear();
				Random rnd = new Random();
				foreach (Player o in m_players.Values.Where(o => o != c.Player)
					.OrderBy(o => Math.Abs(o.Char.rankLv - ch.rankLv)).ThenBy(o => rnd.Next()).Take(HegemonyTargetCount))
				{
					targets.Add(new HegemonyTargetProto { name = o.Name, id = o.Char.cid, level = o.Char.lv, rank = o.Char.rankLv,
						power = Strength(o), sandbox = SandboxOf(o) });
				}
				c.Send(MessageTypeDefine.S2C_HEGEMONY_REFRESH_COUNT_CHANGE, new CountChangeProto { count = ch.refreshHegemonyCount, lastday = ch.lastRefreshHegemonyDay });
			}
			c.Send(MessageTypeDefine.S2C_HEGEMONY_TARGETS, ch.hegemonyTargets);
		}

		void OnHegemonyFight(Connection c, ProtoMessage msg, int tokens)
		{
			Touch(c);
			EnterGameCharProto ch = c.Player.Char;
			int id = ((IntValueProto)msg.Data).value;
			int slot = ch.hegemonyTargets.targets.FindIndex(t => t.id == id);
			HegemonyTargetProto target = slot < 0 ? null : ch.hegemonyTargets.targets[slot];
			Player enemy = FindByCid(id);
			HegemonyBattleResultProto r = new HegemonyBattleResultProto { targetId = id, slot = slot, status = target != null ? target.status : 0 };
			if (target != null && enemy != null && target.status != 1 && ch.token >= tokens && ch.lv >= Other(OtherPvpLevel))
			{
				SpendTokens(c.Player, tokens);
				r.stimulate = tokens == 3;
				r.battle = PvpFight(c.Player, enemy, r.stimulate);
				r.win = r.battle.winner == 0;
				if (r.win)
				{
					ch.rankExp += RankExpPerToken * tokens;
					ch.rankLv = Math.Min(MaxRankLevel, 1 + ch.rankExp / RankExpPerLevel);
					r.silver = WinSilverPerRank * enemy.Char.rankLv;
					ch.silver += r.silver;
				}
				target.status = r.status = r.win ? 1 : 2;
			}
			r.token = ch.token;
			r.rankExp = ch.rankExp;
			r.rankLv = ch.rankLv;
			c.Send(MessageTypeDefine.S2C_HEGEMONY_BATTLE_RESULT, r);
			if (r.silver > 0)
			{
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			}
		}

		void OnHegemonyGetPay(Connection c, ProtoMessage msg)
		{
			Touch(c);
			EnterGameCharProto ch = c.Player.Char;
			int today = Day(NowMs());
			// The reply's silver and gold are the payout (none on a second claim); the client adds the
			// silver to its balance (NetReceiver.PvpGetpay).
			HegemonyGetPayProto r = new HegemonyGetPayProto();
			if (ch.lastHegemonyPayDay < today && ch.lv >= Other(OtherPvpLevel))
			{
				ch.lastHegemonyPayDay = today;
				r.silver = PaySilverPerRank * ch.rankLv;
				ch.silver += r.silver;
				r.gold = PayGoldPerRank * ch.rankLv;
				ch.gold2 += r.gold;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, new IntValueProto { value = ch.gold2 });
			}
			r.lastHegemonyPayDay = ch.lastHegemonyPayDay;
			c.Send(MessageTypeDefine.S2C_HEGEMONY_PAY_INFO, r);
		}

		void OnBuyToken(Connection c, ProtoMessage msg)
		{
			Touch(c);
			Player p = c.Player;
			int today = Day(NowMs());
			if (p.Pvp.TokenBuyDay != today)
			{
				p.Pvp.TokenBuyDay = today;
				p.Pvp.TokenBuys = 0;
			}
			if (m_tokenCosts == null)
			{
				m_tokenCosts = Rows<m.pvpcostsConfig>("pvpcostsConfig");
			}
			// Up to the most tokens one holds; the n-th purchase of the day costs the price of row n and
			// needs its VIP level.
			for (int i = Math.Max(1, ((IntValueProto)msg.Data).value); i > 0; i--)
			{
				m.pvpcostsConfig row = m_tokenCosts.Find(r => r.buyTimes == p.Pvp.TokenBuys + 1);
				if (row == null || p.Char.token >= (int)Other(OtherTokensMax) || p.Char.vip.level < row.vipLevel || !TakeGold(c, row.buyPrice))
				{
					break;
				}
				p.Pvp.TokenBuys++;
				p.Char.token++;
			}
			c.Send(MessageTypeDefine.S2C_TOKEN_CHANGE, new IntValueProto { value = p.Char.token });
		}

		// Ranking boards when no other area answers them: -1 PvP rank, -2 power, -3 level, -4 VIP.
		void OnRankingBoard(Connection c, int board)
		{
			Func<Player, long> key = o => board == -2 ? Strength(o) : board == -3 ? o.Char.lv * 1000000L + o.Char.silver
				: board == -4 ? o.Char.vip.level : o.Char.rankLv * 1000000L + o.Char.rankExp;
			List<Player> order = m_players.Values.OrderByDescending(key).ToList();
			int own = order.IndexOf(c.Player) + 1;
			BriefPlayersProto r = new BriefPlayersProto();
			r.concerns.Add(new BriefPlayerProto { id = c.Player.Char.cid, name = c.Player.Name, leaderCardId = board == -1 ? 0 : board, level = own > 3000 ? 3001 : own });
			foreach (Player o in order.Take(50))
			{
				CardProto leader = LeaderOf(o);
				r.concerns.Add(new BriefPlayerProto { id = o.Char.cid, name = o.Name, level = o.Char.lv,
					leaderCardId = leader != null ? leader.id : 0, leaderCardLevel = board == -4 ? o.Char.vip.level : o.Char.rankLv,
					leaderCardDiamond = leader == null ? 1 : leader.diamondLevel > 0 ? (leader.diamondLevel + 1) * 10000 + leader.level : leader.level,
					cooldown = o.Char.vip.level });
			}
			c.Send(MessageTypeDefine.S2C_HEGEMONY_RANKING_CHANGE, r);
		}

		#endregion

		#region beach-head

		void OnDeploy(Connection c, ProtoMessage msg, IntValuesProto building, int reply)
		{
			Touch(c);
			Player p = c.Player;
			EnterGameCharProto ch = p.Char;
			if (ch.lv >= Other(OtherBeachLevel))
			{
				IntValuesProto[] others = new[] { ch.training, ch.barrack, ch.ordnance, ch.council, ch.mine }.Where(b => b != building).ToArray();
				List<int> cards = ((IntValuesProto)msg.Data).values.Distinct()
					.Where(id => p.FindCard(id) != null && !others.Any(b => b.values.Contains(id))).Take(MaxBuildCards).ToList();
				if (building == ch.mine)
				{
					// The mine's rate changes: what it made so far is kept.
					p.Pvp.MineBank = OwnIncome(p);
					p.Pvp.MineSince = NowMs();
				}
				building.values.Clear();
				building.values.AddRange(cards);
			}
			c.Send(reply, building);
		}

		void OnHarvestOwn(Connection c, ProtoMessage msg)
		{
			Touch(c);
			Player p = c.Player;
			int silver = OwnIncome(p);
			p.Pvp.MineBank = 0;
			p.Pvp.MineSince = NowMs();
			AddSilver(c, silver);
			c.Send(MessageTypeDefine.S2C_PVP_MINE_INCOME, MineIncome(p));
		}

		void OnHarvestCape(Connection c, ProtoMessage msg)
		{
			Touch(c);
			int id = ((IntValueProto)msg.Data).value;
			Player t = c.Player.Pvp.Capes.Find(o => o.Char.cid == id);
			if (t != null)
			{
				AddSilver(c, CapeIncome(t));
				t.Pvp.OccupierHarvestAt = NowMs();
			}
			c.Send(MessageTypeDefine.S2C_PVP_MINE_INCOME, MineIncome(c.Player));
		}

		void OnBaseTargets(Connection c, ProtoMessage msg)
		{
			Touch(c);
			Player p = c.Player;
			BaseTargetsProto r = new BaseTargetsProto();
			foreach (Player o in m_players.Values.Where(o => o != p && !p.Pvp.Capes.Contains(o))
				.OrderBy(o => Math.Abs(o.Char.lv - p.Char.lv)).Take(BaseTargetCount))
			{
				CardProto leader = LeaderOf(o);
				r.targets.Add(new BaseTargetProto { id = o.Char.cid, name = o.Name, level = o.Char.lv, rank = o.Char.rankLv,
					leaderCardId = leader != null ? leader.id : 0, leaderCardLevel = leader != null ? leader.level : 0, hasKing = o.Pvp.Occupier != null });
			}
			c.Send(MessageTypeDefine.S2C_PVP_BASETARGETS, r);
		}

		// value: tokens spent (1, or 3 to stimulate). A won fight takes the base from whoever held it.
		void OnBaseAttack(Connection c, ProtoMessage msg)
		{
			Touch(c);
			Player p = c.Player;
			VariableValueProto v = (VariableValueProto)msg.Data;
			int tokens = v.value == 3 ? 3 : 1;
			Player t = FindByCid(v.id);
			BattleResultProto battle = new BattleResultProto { winner = 1 };	// no fight: nothing to replay
			if (t != null && t != p && t.Pvp.Occupier != p && p.Char.token >= tokens && p.Char.lv >= Other(OtherBeachLevel))
			{
				SpendTokens(p, tokens);
				c.Send(MessageTypeDefine.S2C_TOKEN_CHANGE, new IntValueProto { value = p.Char.token });
				battle = PvpFight(p, t, tokens == 3);
				if (battle.winner == 0)
				{
					if (t.Pvp.Occupier != null)
					{
						Free(t, false);
					}
					long now = NowMs();
					t.Pvp.MineBank = OwnIncome(t);
					t.Pvp.MineSince = now;
					t.Pvp.Occupier = p;
					t.Pvp.OccupiedAt = t.Pvp.OccupierHarvestAt = now;
					t.Pvp.OccupiedUntil = now + OccupyMs;
					p.Pvp.Capes.Add(t);
					c.Send(MessageTypeDefine.S2C_PVP_ADD_CAPE_COLLISON, OccupyItem(t, 0));
					Push(t, MessageTypeDefine.S2C_PVP_OCCUPY, OccupyOf(t));
				}
			}
			// The fight to replay; the state went as pushes above.
			c.Send(MessageTypeDefine.S2C_PVP_BEACHHEAD_BATTLE_RESULT, battle);
		}

		void OnResist(Connection c, int tokens)
		{
			Touch(c);
			Player p = c.Player;
			BaseResistanceBattleResultProto r = new BaseResistanceBattleResultProto();
			Player holder = p.Pvp.Occupier;
			if (holder != null && p.Char.token >= tokens)
			{
				SpendTokens(p, tokens);
				r.stimulate = tokens == 3;
				r.battle = PvpFight(p, holder, r.stimulate);
				r.win = r.battle.winner == 0;
			}
			r.token = p.Char.token;
			c.Send(MessageTypeDefine.S2C_PVP_BEACHHEAD_RESIST_RESULT, r);
			if (r.win)
			{
				Free(p, true);
			}
		}

		// Ends the occupation of t's base: tells its holder, and t too when told is set.
		void Free(Player t, bool tell)
		{
			Player holder = t.Pvp.Occupier;
			t.Pvp.MineBank = OwnIncome(t);
			t.Pvp.MineSince = NowMs();
			t.Pvp.Occupier = null;
			holder.Pvp.Capes.Remove(t);
			Push(holder, MessageTypeDefine.S2C_PVP_REMOVE_CAPE_COLLISON, new IntValueProto { value = t.Char.cid });
			if (tell)
			{
				Push(t, MessageTypeDefine.S2C_PVP_BEACHHEAD_FREE, null);
			}
		}

		OccupyProto OccupyOf(Player p)
		{
			OccupyProto r = new OccupyProto();
			if (p.Pvp.Occupier != null)
			{
				r.occupier = OccupyItem(p.Pvp.Occupier, 0);
				r.occupier.endTime = p.Pvp.OccupiedUntil;
			}
			foreach (Player t in p.Pvp.Capes)
			{
				r.capes.Add(OccupyItem(t, CapeIncome(t)));
			}
			return r;
		}

		OccupyItemProto OccupyItem(Player o, int income)
		{
			CardProto leader = LeaderOf(o);
			return new OccupyItemProto { id = o.Char.cid, name = o.Name, level = o.Char.lv, leaderCardId = leader != null ? leader.id : 0,
				leaderCardLevel = leader != null ? leader.level : 0, endTime = o.Pvp.OccupiedUntil, income = income };
		}

		MineIncomeProto MineIncome(Player p)
		{
			MineIncomeProto r = new MineIncomeProto { income = OwnIncome(p), perHour = MineRate(p) };
			foreach (Player t in p.Pvp.Capes)
			{
				r.capes.Add(OccupyItem(t, CapeIncome(t)));
			}
			return r;
		}

		int MineRate(Player p)
		{
			return p.Char.mine.values.Sum(id => { CardProto card = p.FindCard(id); return card != null ? card.level * MineSilverPerLevelHour : 0; });
		}

		long Produced(Player p, long from, long to)
		{
			return from <= 0 || to <= from ? 0 : MineRate(p) * (to - from) / 3600000L;
		}

		// Own silver ready: what the mine made since the last harvest, less the holder's share.
		int OwnIncome(Player p)
		{
			long now = NowMs();
			long made = Produced(p, p.Pvp.MineSince, now);
			if (p.Pvp.Occupier != null)
			{
				made -= (long)(OccupierShare * Produced(p, Math.Max(p.Pvp.MineSince, p.Pvp.OccupiedAt), now));
			}
			return p.Pvp.MineBank + (int)made;
		}

		int CapeIncome(Player t)
		{
			return (int)(OccupierShare * Produced(t, Math.Max(t.Pvp.OccupiedAt, t.Pvp.OccupierHarvestAt), NowMs()));
		}

		#endregion

		#region shared

		// Before each PvP request: tokens recovered since last time, occupations run out.
		void Touch(Connection c)
		{
			Player p = c.Player;
			long now = NowMs();
			int max = (int)Other(OtherTokensMax);
			long step = (long)Other(OtherTokenSeconds) * 1000L;
			int before = p.Char.token;
			if (p.Pvp.TokenAt == 0 || p.Char.token >= max)
			{
				p.Char.token = Math.Max(p.Char.token, p.Pvp.TokenAt == 0 ? max : 0);
				p.Pvp.TokenAt = now;
			}
			else if (step > 0 && now - p.Pvp.TokenAt >= step)
			{
				long n = (now - p.Pvp.TokenAt) / step;
				p.Char.token = (int)Math.Min(max, p.Char.token + n);
				p.Pvp.TokenAt += n * step;
			}
			if (p.Char.token != before)
			{
				c.Send(MessageTypeDefine.S2C_TOKEN_CHANGE, new IntValueProto { value = p.Char.token });
			}
			if (p.Pvp.MineSince == 0)
			{
				p.Pvp.MineSince = now;
			}
			if (p.Pvp.Occupier != null && now >= p.Pvp.OccupiedUntil)
			{
				Free(p, true);
			}
			foreach (Player t in p.Pvp.Capes.Where(t => now >= t.Pvp.OccupiedUntil).ToList())
			{
				Free(t, true);
			}
		}

		void SpendTokens(Player p, int n)
		{
			if (p.Char.token >= (int)Other(OtherTokensMax))
			{
				p.Pvp.TokenAt = NowMs();
			}
			p.Char.token -= n;
		}

		void Push(Player p, int type, object data)
		{
			foreach (Connection c in m_connections.Where(c => c.Player == p))
			{
				c.Send(type, data);
			}
		}

		Player FindByCid(int cid)
		{
			return m_players.Values.FirstOrDefault(o => o.Char.cid == cid);
		}

		static CardProto LeaderOf(Player o)
		{
			VariableValueProto slot = o.Char.sandbox.slots.values.Find(s => s.id == o.Char.sandbox.leader);
			return slot != null ? o.FindCard((int)slot.value) : null;
		}

		static TargetSandboxProto SandboxOf(Player o)
		{
			TargetSandboxProto r = new TargetSandboxProto { leader = o.Char.sandbox.leader };
			foreach (VariableValueProto s in o.Char.sandbox.slots.values)
			{
				CardProto card = o.FindCard((int)s.value);
				if (card != null)
				{
					r.slots.Add(new TargetSandboxSlotProto { slotId = s.id, cardId = card.id, cardlevel = card.level, cardDiamond = card.diamondLevel });
				}
			}
			return r;
		}

		// The attacker's formation (slots 0-5) fights the defender's (6-11) with the stage fight rules;
		// three tokens stimulate the attacker: its cards' attack and life x1.5.
		BattleResultProto PvpFight(Player attacker, Player defender, bool stimulate)
		{
			List<Fighter> fighters = Formation(attacker, 0);
			if (stimulate)
			{
				foreach (Fighter f in fighters)
				{
					f.MaxHp = f.Hp = f.MaxHp * 3 / 2;
					f.Attack = f.Attack * 3 / 2;
				}
			}
			fighters.AddRange(Formation(defender, 6));
			return Fight.Run(fighters);
		}

		List<Fighter> Formation(Player p, int sideBase)
		{
			List<Fighter> r = new List<Fighter>();
			foreach (TargetSandboxSlotProto s in SandboxOf(p).slots)
			{
				if (s.slotId >= 0 && s.slotId < 6 && !r.Exists(f => f.Slot == sideBase + s.slotId))
				{
					r.Add(Fight.Make(sideBase + s.slotId, s.cardId, s.cardlevel, false));
				}
			}
			return r;
		}

		// Attack plus life of the formation's cards at their levels (card table).
		int Strength(Player p)
		{
			if (m_cardRows == null)
			{
				m_cardRows = Rows<m.CardDataConfig>("CardDataConfig").ToDictionary(r => r.id);
			}
			int sum = 0;
			foreach (TargetSandboxSlotProto s in SandboxOf(p).slots)
			{
				m.CardDataConfig row;
				if (m_cardRows.TryGetValue(s.cardId, out row))
				{
					sum += row.baseattack + row.baselife + (row.attackfactor + row.lifefactor) * (s.cardlevel - 1);
				}
			}
			return sum;
		}

		float Other(int row)
		{
			if (m_others == null)
			{
				List<m.othersConfig> rows = Rows<m.othersConfig>("othersConfig");
				m_others = new float[rows.Count == 0 ? 0 : rows.Max(r => r.id) + 1];
				rows.ForEach(r => m_others[r.id] = r.Value);
			}
			return row < m_others.Length ? m_others[row] : 0f;
		}

		#endregion
	}
}
