// Stand-in for the game's servers: stage battles. Entering a stage (normal, big or activity), the
// fights (computed by Fight), continue, revive for gold, leave; rewards, exp, energy and stage
// progress stored and sent as account changes.
using System;
using System.Collections.Generic;
using System.IO;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	/// <summary>A stage's server data: its config row, enemies of each battle, and its rewards.</summary>
	public class StageSetup
	{
		public m.StageConfig Row;
		public string[] Battles;	// per battle: "slot:card:level[:b][:dItem] ..."
		public int Exp;
		public int Silver;
	}

	public partial class Server
	{
		// Stage id; battle 0; battle 1; battle 2 (the boss); exp; silver. An enemy is slot:card:level,
		// then b for the boss and dN for a drop of item N when it falls.
		static readonly string[] StageTable =
		{
			"1; 6:101:1; 6:102:1; 7:101:1:b:d1011; 120; 100",
			"2; 6:102:1; 6:101:1 8:101:1; 7:102:2:b:d1012; 150; 120",
			"3; 6:102:2 8:101:2; 6:103:2 7:101:2; 7:103:3:b:d1013; 180; 150",
			"4; 6:201:2 8:201:2; 6:202:2 7:201:2; 7:301:3:b:d1001; 220; 200",
			"5; 6:202:3 8:202:3; 6:203:3 7:202:3; 7:302:4:b:d1021; 260; 250",
			"6; 6:203:4 8:203:4; 6:202:4 7:203:4; 7:401:4:b:d1022; 300; 300",
			"7; 6:203:5 8:203:5; 6:301:5 7:203:5; 7:402:5:b:d1023; 350; 350",
			"8; 6:301:6 8:301:6; 6:302:6 7:301:6; 7:501:6:b:d1002; 400; 400",
			"101; 6:201:3 8:201:3; 6:202:3 7:202:3; 7:301:5:b:d1001; 300; 300",
			"102; 6:302:5 8:302:5; 6:401:5 7:303:5; 7:401:7:b:d1002; 500; 500",
			"201; 6:101:1; 6:102:1; 7:103:1:b:d900; 80; 500",
			"202; 6:101:2; 6:102:2; 7:103:2:b:d900; 200; 100",
		};

		Dictionary<int, StageSetup> m_stageSetups;
		Fight m_fight;

		public Fight Fight
		{
			get { return m_fight ?? (m_fight = new Fight(Options.ResourcesPath)); }
		}

		partial void RegisterBattleHandlers()
		{
			m_handlers[(int)S2CCommandIndex.FinishStagePz] = OnEnterStage;
			m_handlers[(int)S2CCommandIndex.NormalTaskEnterStage] = OnEnterActivityStage;
			m_handlers[(int)S2CCommandIndex.EnterStage] = OnStageFight;
			m_handlers[(int)S2CCommandIndex.StageContinue] = OnStageContinue;
			m_handlers[(int)S2CCommandIndex.StageRevive] = OnStageRevive;
			m_handlers[(int)S2CCommandIndex.LeaveStagePz] = OnLeaveStage;
			// The formation is the cards area's too; this one serves when that area has none.
			if (!m_handlers.ContainsKey((int)S2CCommandIndex.ChangePz))
			{
				m_handlers[(int)S2CCommandIndex.ChangePz] = OnSandboxChange;
			}
		}

		Dictionary<int, StageSetup> StageSetups
		{
			get
			{
				if (m_stageSetups == null)
				{
					m_stageSetups = new Dictionary<int, StageSetup>();
					Dictionary<int, m.StageConfig> rows = new Dictionary<int, m.StageConfig>();
					foreach (m.StageConfig r in ReadTable<m.StageConfig>("StageConfig"))
					{
						rows[r.id] = r;
					}
					foreach (string line in StageTable)
					{
						string[] f = line.Split(';');
						int id = int.Parse(f[0]);
						if (!rows.ContainsKey(id))
							continue;
						m_stageSetups[id] = new StageSetup { Row = rows[id], Battles = new string[] { f[1], f[2], f[3] },
							Exp = int.Parse(f[4]), Silver = int.Parse(f[5]) };
					}
				}
				return m_stageSetups;
			}
		}

		List<T> ReadTable<T>(string table)
		{
			List<T> list = new List<T>();
			string path = Path.Combine(Options.ResourcesPath, "ClientProto", table + ".protodata");
			if (File.Exists(path))
			{
				ProtoData<T> rows = new ProtoData<T>(File.ReadAllBytes(path));
				for (int i = 0; i < rows.Count; i++)
				{
					list.Add(rows[i]);
				}
			}
			return list;
		}

		StageSetup FindStage(int stageId, int stageType)
		{
			StageSetup s;
			return StageSetups.TryGetValue(stageId, out s) && s.Row.stageType == stageType ? s : null;
		}

		void OnEnterStage(Connection c, ProtoMessage msg)
		{
			EnterStageProto p = msg.Data as EnterStageProto;
			StagesProto st = c.Player.Char.stages;
			int type = p.isBigStage ? 1 : 0;
			StageSetup s = FindStage(p.stageId, type);
			bool open = s != null && p.stageId <= (type == 0 ? st.currentNormalStageId : st.currentBigStageId);
			if (open && type == 1 && c.Player.Stage == null)
			{
				open = CountBigStageEntry(c, p.stageId);
			}
			StartStage(c, open ? s : null, type, 0, p.helper);
		}

		// A big stage is entered at most BigStageTimesPerDay times a day (as PlayerPropertyMain counts).
		const int BigStageTimesPerDay = 2;

		bool CountBigStageEntry(Connection c, int stageId)
		{
			StagesProto st = c.Player.Char.stages;
			ClearBigStageDay(st);
			VariableValueProto entry = st.lastBigStages.Find(v => v.id == stageId);
			if (entry == null)
			{
				entry = new VariableValueProto { id = stageId };
				st.lastBigStages.Add(entry);
			}
			if (entry.value >= BigStageTimesPerDay || c.Player.Char.energy < StageSetups[stageId].Row.energy)
				return false;
			entry.value++;
			c.Send(MessageTypeDefine.S2C_BIGSTAGE_STATUS_CHANGE, new BigStageStatusChangeProto { lastDate = st.lastBigStageDay, stageId = stageId, enterCount = (int)entry.value });
			return true;
		}

		// Yesterday's big stage entries are cleared (on entering the game and on each entry).
		void ClearBigStageDay(StagesProto st)
		{
			int today = Today();
			if (st.lastBigStageDay != today)
			{
				st.lastBigStageDay = today;
				st.lastBigStages.Clear();
			}
		}

		// An activity row enters the activity stage its item names: the stage of that id, else the
		// item-th activity stage.
		void OnEnterActivityStage(Connection c, ProtoMessage msg)
		{
			EnterActivityStageProto p = msg.Data as EnterActivityStageProto;
			StageSetup s = FindStage(p.itemId, 2);
			if (s == null)
			{
				List<StageSetup> acts = new List<StageSetup>();
				foreach (StageSetup x in StageSetups.Values)
				{
					if (x.Row.stageType == 2)
						acts.Add(x);
				}
				acts.Sort((a, b) => a.Row.id.CompareTo(b.Row.id));
				s = p.itemId >= 0 && p.itemId < acts.Count ? acts[p.itemId] : null;
			}
			StartStage(c, s, 2, p.activityId, p.helperId);
		}

		void StartStage(Connection c, StageSetup s, int type, int activityId, int helperId)
		{
			Player pl = c.Player;
			EnterGameCharProto ch = pl.Char;
			if (pl.Stage != null)
			{
				// A stage in progress is resumed, whatever was asked.
				c.Send(MessageTypeDefine.S2C_ENTERSTAGE, pl.Stage.State);
				return;
			}
			if (s == null || ch.energy < s.Row.energy)
			{
				// Refused (locked, unknown or not enough energy): the energy as it stands answers.
				c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });
				return;
			}
			ch.energy -= s.Row.energy;
			c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });

			StageRun run = new StageRun { Setup = s, StageType = type, ActivityId = activityId };
			Player h = null;
			foreach (Player x in m_players.Values)
			{
				if (x != pl && x.Char.cid == helperId)
					h = x;
			}
			CardProto leader = h != null ? LeaderCard(h) : null;
			if (leader != null)
			{
				run.Helper = new BriefPlayerProto { id = h.Char.cid, name = h.Name, level = h.Char.lv,
					leaderCardId = leader.id, leaderCardLevel = leader.level, leaderCardDiamond = leader.diamondLevel };
			}
			run.State = new StageStateProto { stageId = s.Row.id, stageType = type, helper = run.Helper, box = new RewardProto() };
			pl.Stage = run;
			ch.stageState = run.State;
			LoadBattle(run, 0);
			c.Send(MessageTypeDefine.S2C_ENTERSTAGE, run.State);
		}

		static CardProto LeaderCard(Player p)
		{
			foreach (VariableValueProto v in p.Char.sandbox.slots.values)
			{
				if (v.id == p.Char.sandbox.leader)
					return p.FindCard((int)v.value);
			}
			return null;
		}

		void LoadBattle(StageRun run, int battle)
		{
			run.Battle = battle;
			run.Won = false;
			run.Enemies.Clear();
			foreach (string e in run.Setup.Battles[battle].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = e.Split(':');
				Fighter en = Fight.Make(int.Parse(f[0]), int.Parse(f[1]), int.Parse(f[2]), Array.IndexOf(f, "b") > 2);
				foreach (string x in f)
				{
					if (x.StartsWith("d"))
						en.Reward = new RewardItemProto { type = (int)RewardItemType.RIT_Item, id = int.Parse(x.Substring(1)), level = 1, num = 1 };
				}
				run.Enemies.Add(en);
			}
			ShowEnemies(run);
			run.State.currentBattleId = battle;
			run.State.needRevive = false;
		}

		static void ShowEnemies(StageRun run)
		{
			run.State.currentBattleEnemies.Clear();
			foreach (Fighter en in run.Enemies)
			{
				run.State.currentBattleEnemies.Add(new StageEnemyProto { slotId = en.Slot, cardId = en.CardId, level = en.Level, isBoss = en.IsBoss });
			}
		}

		// The start of the current battle's fight: the stored formation (and the helper's leader in the
		// helper slot) against the standing enemies.
		void OnStageFight(Connection c, ProtoMessage msg)
		{
			Player pl = c.Player;
			StageRun run = pl.Stage;
			if (run != null && run.Won)
			{
				// The fight was won before a new login: nothing is left to fight, the stage goes on.
				c.Send(MessageTypeDefine.S2C_STAGE_FIGHT_RESULT, new BattleResultProto { winner = 0 });
				return;
			}
			if (run == null || run.State.needRevive)
			{
				// No fight to start: the formation answers.
				c.Send(MessageTypeDefine.S2C_SANDBOX_CHANGE, pl.Char.sandbox);
				return;
			}
			List<Fighter> fighters = new List<Fighter>();
			bool[] taken = new bool[6];
			foreach (VariableValueProto v in pl.Char.sandbox.slots.values)
			{
				CardProto card = pl.FindCard((int)v.value);
				if (card != null && v.id >= 0 && v.id < 6 && !taken[v.id])
				{
					taken[v.id] = true;
					fighters.Add(Fight.Make(v.id, card.id, card.level, false));
				}
			}
			int hs = pl.Char.sandbox.helper;
			if (run.Helper != null && hs >= 0 && hs < 6 && !taken[hs])
			{
				fighters.Add(Fight.Make(hs, run.Helper.leaderCardId, run.Helper.leaderCardLevel, false));
			}
			fighters.AddRange(run.Enemies);
			BattleResultProto result = Fight.Run(fighters);
			List<Fighter> standing = new List<Fighter>();
			foreach (Fighter en in run.Enemies)
			{
				if (en.Alive)
					standing.Add(en);
				else if (en.Reward != null)
					run.State.box.items.Add(en.Reward);
			}
			run.Enemies = standing;
			if (result.winner == 0)
			{
				run.Won = true;
			}
			else
			{
				run.State.needRevive = true;
				ShowEnemies(run);
			}
			c.Send(MessageTypeDefine.S2C_STAGE_FIGHT_RESULT, result);
		}

		void OnStageContinue(Connection c, ProtoMessage msg)
		{
			StageRun run = c.Player.Stage;
			if (run == null)
			{
				c.Send(MessageTypeDefine.S2C_LEAVESTAGE, new StageLeaveProto());
				return;
			}
			if (run.Won && run.Battle == 2)
			{
				FinishStage(c);
				return;
			}
			if (run.Won)
			{
				LoadBattle(run, run.Battle + 1);
			}
			c.Send(MessageTypeDefine.S2C_ENTERSTAGE, run.State);
		}

		void OnStageRevive(Connection c, ProtoMessage msg)
		{
			EnterGameCharProto ch = c.Player.Char;
			StageRun run = c.Player.Stage;
			int cost = run != null ? ReviveCost(c.Player, run) : 0;
			if (run == null || !run.State.needRevive || ch.gold1 < cost)
			{
				// Nothing to revive or not enough gold: the gold as it stands answers.
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE, new IntValueProto { value = ch.gold1 });
				return;
			}
			ch.gold1 -= cost;
			c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE, new IntValueProto { value = ch.gold1 });
			run.State.needRevive = false;
			c.Send(MessageTypeDefine.S2C_REVIVE_STAGE, null);
		}

		/// <summary>
		/// As the client shows it: base price plus level times price factor of each formation card and
		/// of the helper's leader, times other-data row 8.
		/// </summary>
		public int ReviveCost(Player pl, StageRun run)
		{
			float sum = 0;
			foreach (VariableValueProto v in pl.Char.sandbox.slots.values)
			{
				CardProto card = pl.FindCard((int)v.value);
				m.CardDataConfig cd = card != null ? Fight.Card(card.id) : null;
				if (cd != null)
					sum += cd.basePrice + card.level * cd.priceFactor;
			}
			m.CardDataConfig hd = run.Helper != null ? Fight.Card(run.Helper.leaderCardId) : null;
			if (hd != null)
				sum += hd.basePrice + run.Helper.leaderCardLevel * hd.priceFactor;
			float factor = 0;
			foreach (m.othersConfig o in ReadTable<m.othersConfig>("othersConfig"))
			{
				if (o.id == 8)
					factor = o.Value;
			}
			return (int)(factor * sum);
		}

		void OnLeaveStage(Connection c, ProtoMessage msg)
		{
			StageRun run = c.Player.Stage;
			c.Player.Stage = null;
			c.Player.Char.stageState = null;
			c.Send(MessageTypeDefine.S2C_LEAVESTAGE, LeaveProto(run));
			SendHelpers(c);
		}

		static StageLeaveProto LeaveProto(StageRun run)
		{
			if (run == null)
				return new StageLeaveProto();
			return new StageLeaveProto { stageType = run.StageType, stageId = run.StageType == 2 ? run.ActivityId : run.Setup.Row.id };
		}

		// The stage is cleared: the leave (kept by the battle scene for the end of its balance), the
		// balance state (battle 3) while the client still holds the old level, exp and energy, then
		// the rewards and progress.
		void FinishStage(Connection c)
		{
			Player pl = c.Player;
			EnterGameCharProto ch = pl.Char;
			StageRun run = pl.Stage;
			RewardProto box = run.State.box;
			box.silver = run.Setup.Silver;
			box.experience = run.Setup.Exp;
			run.State.currentBattleId = 3;
			run.State.currentBattleEnemies.Clear();
			pl.Stage = null;
			ch.stageState = null;
			c.Send(MessageTypeDefine.S2C_LEAVESTAGE, LeaveProto(run));
			c.Send(MessageTypeDefine.S2C_ENTERSTAGE, run.State);

			ch.silver += box.silver;
			c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			foreach (RewardItemProto it in box.items)
			{
				ItemProto have = ch.items.items.Find(x => x.id == it.id);
				if (have == null)
				{
					have = new ItemProto { id = it.id };
					ch.items.items.Add(have);
				}
				have.num += it.num;
				c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = have.id, value = have.num });
			}
			AddExp(c, box.experience);
			Progress(c, run.Setup.Row);
			SendHelpers(c);
		}

		void AddExp(Connection c, int exp)
		{
			EnterGameCharProto ch = c.Player.Char;
			List<m.LevelConfig> levels = ReadTable<m.LevelConfig>("LevelConfig");
			ch.exp += exp;
			int lv = ch.lv;
			m.LevelConfig row;
			while ((row = levels.Find(x => x.level == ch.lv)) != null && ch.exp >= row.needExp && levels.Exists(x => x.level == ch.lv + 1))
			{
				ch.exp -= row.needExp;
				ch.lv++;
			}
			if (ch.lv != lv)
			{
				c.Send(MessageTypeDefine.S2C_ACCOUNT_LEVEL_CHANGE, new IntValueProto { value = ch.lv });
				int max = levels.Find(x => x.level == ch.lv).maxEnergy;
				if (ch.energy < max)
				{
					ch.energy = max;
					c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });
				}
			}
			c.Send(MessageTypeDefine.S2C_ACCOUNT_EXPERIENCE_CHANGE, new IntValueProto { value = ch.exp });
		}

		// Clearing the furthest normal stage opens the next; clearing a section's last normal stage
		// opens that section's big stage.
		void Progress(Connection c, m.StageConfig row)
		{
			StagesProto st = c.Player.Char.stages;
			if (row.stageType != 0 || row.id != st.currentNormalStageId)
				return;
			m.StageConfig next = null, big = null;
			foreach (StageSetup s in StageSetups.Values)
			{
				m.StageConfig r = s.Row;
				if (r.stageType == 0 && r.id > row.id && (next == null || r.id < next.id))
					next = r;
				if (r.stageType == 1 && r.sectionId == row.sectionId)
					big = r;
			}
			if (next != null)
			{
				st.currentNormalStageId = next.id;
				c.Send(MessageTypeDefine.S2C_NORMAL_STAGE_ID_CHANGE, new IntValueProto { value = next.id });
			}
			if (big != null && (next == null || next.sectionId != row.sectionId) && big.id > st.currentBigStageId)
			{
				st.currentBigStageId = big.id;
				c.Send(MessageTypeDefine.S2C_CUR_BIGSTAGE_CHANGE, new IntValueProto { value = big.id });
			}
		}

		// Helpers offered for the next stage (on entering the game and after each stage): other players, with their leader card.
		void SendHelpers(Connection c)
		{
			BriefPlayersProto list = new BriefPlayersProto();
			foreach (Player x in m_players.Values)
			{
				CardProto leader = LeaderCard(x);
				if (x != c.Player && leader != null && list.concerns.Count < 5)
				{
					list.concerns.Add(new BriefPlayerProto { id = x.Char.cid, name = x.Name, level = x.Char.lv,
						leaderCardId = leader.id, leaderCardLevel = leader.level, leaderCardDiamond = leader.diamondLevel });
				}
			}
			c.Send(MessageTypeDefine.S2C_RANDOM_FRIENDS, list);
		}

		void OnSandboxChange(Connection c, ProtoMessage msg)
		{
			SandboxProto p = msg.Data as SandboxProto;
			Player pl = c.Player;
			bool ok = p != null && p.slots != null && p.helper >= 0 && p.helper < 6;
			HashSet<long> seen = new HashSet<long>();
			bool hasLeader = false;
			if (ok)
			{
				foreach (VariableValueProto v in p.slots.values)
				{
					ok &= v.id >= 0 && v.id < 6 && v.id != p.helper && pl.FindCard((int)v.value) != null && seen.Add(v.value);
					hasLeader |= v.id == p.leader;
				}
			}
			if (ok && hasLeader)
			{
				pl.Char.sandbox = p;
			}
			c.Send(MessageTypeDefine.S2C_SANDBOX_CHANGE, pl.Char.sandbox);
		}
	}
}
