// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Card requests: formation (sandbox) change, level-up by feeding, transform, explode, sell, diamond upgrade.
// Card rules come from the game's tables (CardDataConfig, CardExpConfig, CardSlotConfig, equipsDataConfig).
using System.Collections.Generic;
using System.IO;
using m;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		// Rules the client mirrors (CardLevelupUI): a food gives 100 exp a star plus the exp it holds,
		// the feeding costs 1 silver an exp point; a sandbox has 6 slots; the diamond level tops at 5.
		public const int ExpPerStar = 100;
		public const int SilverPerExp = 1;
		public const int SandboxSlots = 6;
		public const int MaxDiamondLevel = 5;

		Dictionary<int, CardDataConfig> m_cardData;
		Dictionary<int, CardExpConfig> m_cardExp;
		Dictionary<int, CardSlotConfig> m_cardSlots;
		Dictionary<int, equipsDataConfig> m_equipData;

		partial void RegisterCardHandlers()
		{
			m_handlers[(int)S2CCommandIndex.ChangePz] = OnChangePz;
			m_handlers[(int)S2CCommandIndex.CardStrength] = OnCardStrength;
			m_handlers[(int)S2CCommandIndex.CardTransform] = OnCardTransform;
			m_handlers[(int)S2CCommandIndex.CardStrengthen] = OnExplodeCards;
			m_handlers[(int)S2CCommandIndex.CardRecyle] = OnSellCards;
			m_handlers[(int)S2CCommandIndex.OneKeyCardStrengthen] = OnCardUpgradeDiamond;
		}

		Dictionary<int, T> LoadTable<T>(string file, System.Func<T, int> key)
		{
			Dictionary<int, T> d = new Dictionary<int, T>();
			string path = Path.Combine(Options.ResourcesPath, "ClientProto", file);
			if (File.Exists(path))
			{
				ProtoData<T> rows = new ProtoData<T>(File.ReadAllBytes(path));
				for (int i = 0; i < rows.Count; i++)
				{
					d[key(rows[i])] = rows[i];
				}
			}
			else
			{
				Log("GameServer: no table " + path);
			}
			return d;
		}

		CardDataConfig CardRow(int id)
		{
			if (m_cardData == null)
			{
				m_cardData = LoadTable<CardDataConfig>("CardDataConfig.protodata", r => r.id);
				m_cardExp = LoadTable<CardExpConfig>("CardExpConfig.protodata", r => r.level);
				m_cardSlots = LoadTable<CardSlotConfig>("CardSlotConfig.protodata", r => r.id);
				m_equipData = LoadTable<equipsDataConfig>("equipsDataConfig.protodata", r => r.id);
			}
			CardDataConfig row;
			return m_cardData.TryGetValue(id, out row) ? row : null;
		}

		static KeyValuePair<int, int> Pair(string s)
		{
			string[] a = (s ?? "").Split(':');
			int k, v;
			return a.Length == 2 && int.TryParse(a[0], out k) && int.TryParse(a[1], out v) ? new KeyValuePair<int, int>(k, v) : new KeyValuePair<int, int>(0, 0);
		}

		static bool InSandbox(Player p, int instId)
		{
			return p.Char.sandbox.slots.values.Exists(v => v.value == instId);
		}

		static int ItemNum(Player p, int itemId)
		{
			ItemProto it = p.Char.items.items.Find(i => i.id == itemId);
			return it != null ? it.num : 0;
		}

		static void AddItem(Connection c, int itemId, int num)
		{
			ItemProto it = c.Player.Char.items.items.Find(i => i.id == itemId);
			if (it == null)
			{
				it = new ItemProto { id = itemId };
				c.Player.Char.items.items.Add(it);
			}
			it.num += num;
			if (it.num <= 0)
			{
				c.Player.Char.items.items.Remove(it);
			}
			c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = itemId, value = it.num < 0 ? 0 : it.num });
		}

		static void AddSilver(Connection c, int silver)
		{
			c.Player.Char.silver += silver;
			c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = c.Player.Char.silver });
		}

		static void RemoveCard(Connection c, CardProto card)
		{
			c.Player.Char.cards.cards.Remove(card);
			c.Send(MessageTypeDefine.S2C_CARD_REMOVE, new IntValueProto { value = card.instId });
		}

		// Distinct owned cards of the list, none the kept card, none in the formation; null when any is not.
		static List<CardProto> Foods(Player p, List<int> ids, int keepInstId)
		{
			List<CardProto> foods = new List<CardProto>();
			foreach (int id in ids)
			{
				CardProto f = p.FindCard(id);
				if (f == null || id == keepInstId || InSandbox(p, id) || foods.Contains(f))
				{
					return null;
				}
				foods.Add(f);
			}
			return foods;
		}

		// A refused request (a card, draw or equipment one) still gets a reply, as the client waits for one: the silver it has.
		static void Refuse(Connection c, string why)
		{
			c.Server.Log("GameServer: card request refused: " + why);
			AddSilver(c, 0);
		}

		void OnChangePz(Connection c, ProtoMessage msg)
		{
			SandboxProto p = msg.Data as SandboxProto;
			Player pl = c.Player;
			List<int> seen = new List<int>();
			bool ok = p != null && p.slots != null && p.leader >= 0 && p.leader < SandboxSlots;
			for (int i = 0; ok && i < p.slots.values.Count; i++)
			{
				VariableValueProto v = p.slots.values[i];
				ok = v.id >= 0 && v.id < SandboxSlots && v.id != p.helper && pl.FindCard((int)v.value) != null && !seen.Contains((int)v.value);
				seen.Add((int)v.value);
			}
			if (!ok || !p.slots.values.Exists(v => v.id == p.leader))
			{
				Log("GameServer: sandbox change refused");
				c.Send(MessageTypeDefine.S2C_SANDBOX_CHANGE, pl.Char.sandbox);
				return;
			}
			pl.Char.sandbox = p;
			c.Send(MessageTypeDefine.S2C_SANDBOX_CHANGE, p);
		}

		// Level-up: the foods' exp goes to the card (up to its max level), the silver is taken, the foods go.
		void OnCardStrength(Connection c, ProtoMessage msg)
		{
			CardFoodsProto p = msg.Data as CardFoodsProto;
			Player pl = c.Player;
			CardProto card = p != null ? pl.FindCard(p.cardInstId) : null;
			CardDataConfig cd = card != null ? CardRow(card.id) : null;
			List<CardProto> foods = cd != null ? Foods(pl, p.foodCardInstIds, card.instId) : null;
			if (foods == null || foods.Count == 0 || card.level >= cd.maxLvl)
			{
				Refuse(c, "level-up");
				return;
			}
			int gain = 0;
			foreach (CardProto f in foods)
			{
				CardDataConfig fd = CardRow(f.id);
				CardExpConfig fe;
				gain += (fd != null ? fd.starLvl * ExpPerStar : 0) + (m_cardExp.TryGetValue(f.level, out fe) ? fe.totalExp : 0) + f.experience;
			}
			if (pl.Char.silver < gain * SilverPerExp)
			{
				Refuse(c, "level-up needs " + gain * SilverPerExp + " silver");
				return;
			}
			int level = card.level, exp = card.experience + gain;
			CardExpConfig e;
			while (level < cd.maxLvl && m_cardExp.TryGetValue(level, out e) && exp >= e.levelupExp)
			{
				exp -= e.levelupExp;
				level++;
			}
			card.level = level;
			card.experience = level >= cd.maxLvl ? 0 : exp;
			c.Send(MessageTypeDefine.S2C_CARD_LEVEL_EXPERIENCE_CHANGE, new CardLevelExperienceProto { cardInstId = card.instId, level = card.level, experience = card.experience });
			foreach (CardProto f in foods)
			{
				RemoveCard(c, f);
			}
			AddSilver(c, -gain * SilverPerExp);
		}

		// Transform: at max level, with the copies or items its row names, the card becomes its target.
		void OnCardTransform(Connection c, ProtoMessage msg)
		{
			CardFoodsProto p = msg.Data as CardFoodsProto;
			Player pl = c.Player;
			CardProto card = p != null ? pl.FindCard(p.cardInstId) : null;
			CardDataConfig cd = card != null ? CardRow(card.id) : null;
			List<CardProto> foods = cd != null ? Foods(pl, p.foodCardInstIds, card.instId) : null;
			if (foods == null || cd.zhuanTarget == -1 || CardRow(cd.zhuanTarget) == null || card.level < cd.maxLvl)
			{
				Refuse(c, "transform");
				return;
			}
			KeyValuePair<int, int> needCard = Pair(cd.needCard), needItem = Pair(cd.needItem);
			if (foods.Count != needCard.Value || foods.Exists(f => f.id != needCard.Key) || ItemNum(pl, needItem.Key) < needItem.Value)
			{
				Refuse(c, "transform materials");
				return;
			}
			foreach (CardProto f in foods)
			{
				RemoveCard(c, f);
			}
			if (needItem.Value > 0)
			{
				AddItem(c, needItem.Key, -needItem.Value);
			}
			card.id = cd.zhuanTarget;
			c.Send(MessageTypeDefine.S2C_CARD_TRANSFORM, new VariableValueProto { id = card.instId, value = card.id });
		}

		// Explode: each card gives half the items its row needs, or its price in silver when it needs none.
		void OnExplodeCards(Connection c, ProtoMessage msg)
		{
			IntValuesProto p = msg.Data as IntValuesProto;
			List<CardProto> cards = p != null ? Foods(c.Player, p.values, -1) : null;
			if (cards == null || cards.Count == 0 || cards.Exists(k => CardRow(k.id) == null || k.id >= 100000))
			{
				Refuse(c, "explode");
				return;
			}
			int silver = 0;
			Dictionary<int, int> items = new Dictionary<int, int>();
			foreach (CardProto k in cards)
			{
				CardDataConfig cd = CardRow(k.id);
				KeyValuePair<int, int> need = Pair(cd.needItem);
				if (need.Value > 0)
				{
					items[need.Key] = (items.ContainsKey(need.Key) ? items[need.Key] : 0) + need.Value / 2;
				}
				else
				{
					silver += cd.basePrice + k.level * cd.priceFactor;
				}
				RemoveCard(c, k);
			}
			foreach (KeyValuePair<int, int> it in items)
			{
				AddItem(c, it.Key, it.Value);
			}
			AddSilver(c, silver);
		}

		// Sell: the cards go for their price in silver.
		void OnSellCards(Connection c, ProtoMessage msg)
		{
			IntValuesProto p = msg.Data as IntValuesProto;
			List<CardProto> cards = p != null ? Foods(c.Player, p.values, -1) : null;
			if (cards == null || cards.Count == 0 || cards.Exists(k => CardRow(k.id) == null))
			{
				Refuse(c, "sell");
				return;
			}
			int silver = 0;
			foreach (CardProto k in cards)
			{
				CardDataConfig cd = CardRow(k.id);
				silver += cd.basePrice + k.level * cd.priceFactor;
				RemoveCard(c, k);
			}
			AddSilver(c, silver);
		}

		static int[] SlotEquips(CardSlotConfig s, int diamondLevel)
		{
			switch (diamondLevel)
			{
			case 0: return new[] { s.White1Slot, s.White2Slot, s.White3Slot, s.White4Slot };
			case 1: return new[] { s.Green1Slot, s.Green2Slot, s.Green3Slot, s.Green4Slot };
			case 2: return new[] { s.Blue1Slot, s.Blue2Slot, s.Blue3Slot, s.Blue4Slot };
			case 3: return new[] { s.Purple1Slot, s.Purple2Slot, s.Purple3Slot, s.Purple4Slot };
			case 4: return new[] { s.Orange1Slot, s.Orange2Slot, s.Orange3Slot, s.Orange4Slot };
			default: return new[] { s.Red1Slot, s.Red2Slot, s.Red3Slot, s.Red4Slot };
			}
		}

		// Diamond upgrade: every slot of the card's tier wears its equipment at max strength; the
		// equipment is used up and the card goes one tier up. Else the tier the card has is sent back.
		void OnCardUpgradeDiamond(Connection c, ProtoMessage msg)
		{
			IntValueProto p = msg.Data as IntValueProto;
			Player pl = c.Player;
			CardProto card = p != null ? pl.FindCard(p.value) : null;
			if (card == null)
			{
				Refuse(c, "diamond upgrade of an unknown card");
				return;
			}
			CardSlotConfig slots;
			bool ok = CardRow(card.id) != null && card.diamondLevel < MaxDiamondLevel && m_cardSlots.TryGetValue(card.id, out slots);
			List<EquipProto> worn = new List<EquipProto>();
			if (ok)
			{
				foreach (int equipId in SlotEquips(m_cardSlots[card.id], card.diamondLevel))
				{
					EquipProto e = pl.Char.equips.equips.Find(q => q.id == equipId && card.equipsInstId.Contains(q.instId));
					equipsDataConfig ed;
					ok &= e != null && m_equipData.TryGetValue(equipId, out ed) && e.level >= ed.maxLvl;
					worn.Add(e);
				}
			}
			if (ok)
			{
				foreach (EquipProto e in worn)
				{
					card.equipsInstId.Remove(e.instId);
					pl.Char.equips.equips.Remove(e);
					c.Send(MessageTypeDefine.S2C_CARD_UNDRESSED_EQUIP, new IntValuesProto { values = { card.instId, e.instId } });
					c.Send(MessageTypeDefine.S2C_EQUIP_REMOVE, new IntValueProto { value = e.instId });
				}
				card.diamondLevel++;
			}
			else
			{
				Log("GameServer: diamond upgrade refused");
			}
			c.Send(MessageTypeDefine.S2C_CARD_DIAMOND_LEVEL_CHANGE, new CardDiamondLevelProto { cardInstId = card.instId, diamondLevel = card.diamondLevel });
		}
	}
}
