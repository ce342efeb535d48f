// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Draw area: card-draw activities and draws, item compose, equipment dress / strengthen / refine.
// Prices, recipes and equipment rules come from the game's config tables; a refused request is
// answered with the unchanged silver, so the client's reply wait ends and nothing changes.
using System;
using System.Collections.Generic;
using myth;
using m_client_proto;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		// Cards of each card bag: star range (from the bags' descriptions). Bag 6 gives items.
		public readonly Dictionary<int, int[]> DrawBagStars = new Dictionary<int, int[]> { { 1, new[] { 3, 6 } }, { 2, new[] { 1, 3 } }, { 5, new[] { 3, 5 } } };
		static readonly int[] DrawBagItems = { 3001, 3002, 3003, 3004, 3005, 3006, 3007, 3008, 4001, 4002, 4003 };
		public const int DiscountBag = 5, DiscountId = 0, AddCardBag = 1;
		static readonly CardDrawAddCardItemProto[] AddCards = { new CardDrawAddCardItemProto { cardId = 501, type = 0 }, new CardDrawAddCardItemProto { cardId = 601, type = 1 } };
		long m_drawEpoch;
		readonly Random m_drawRandom = new Random();

		partial void RegisterDrawHandlers()
		{
			m_drawEpoch = NowMs();
			m_handlers[(int)S2CCommandIndex.GetDrawPoolInfo] = OnGetDrawPoolInfo;
			m_handlers[(int)S2CCommandIndex.Draw] = OnDraw;
			m_handlers[(int)S2CCommandIndex.ComposeItems] = OnComposeItems;
			m_handlers[(int)S2CCommandIndex.DressSingleEquip] = OnDressSingleEquip;
			m_handlers[(int)S2CCommandIndex.EquipStrength] = OnEquipStrength;
			m_handlers[(int)S2CCommandIndex.EquipEnchant] = OnEquipEnchant;
		}

		// The rows of a config table of the game (read once, shared: not to be changed).
		List<T> Rows<T>(string table)
		{
			return Table<T>(Options, table);
		}

		// The activities: a discount on one bag and featured cards on another, open from the server start for a week.
		public CardDrawActivitiesProto DrawActivities()
		{
			long start = m_drawEpoch - 3600000L, end = m_drawEpoch + 7 * 86400000L;
			CardDrawActivitiesProto p = new CardDrawActivitiesProto();
			// Each activity carries both parts (the client reads both); the part not offered has a closed window.
			p.cardDrawActivities.Add(new CardDrawActivityProto { cardDrawId = DiscountBag, priority = 2, discountInfo = new CardDrawDiscountProto { discountId = DiscountId, startTime = start, endTime = end }, addCardInfo = new CardDrawAddCardProto() });
			CardDrawAddCardProto add = new CardDrawAddCardProto { startTime = start, endTime = end };
			add.cardItems.AddRange(AddCards);
			p.cardDrawActivities.Add(new CardDrawActivityProto { cardDrawId = AddCardBag, priority = 1, discountInfo = new CardDrawDiscountProto(), addCardInfo = add });
			return p;
		}

		void OnGetDrawPoolInfo(Connection c, ProtoMessage msg)
		{
			c.Send(MessageTypeDefine.S2C_CARD_DRAW_ACTIVITIES_INFO, DrawActivities());
		}

		/// <summary>The price of a draw (type 0 single silver, 1 single gold, 2 six silver, 3 six gold), discounted while the bag's window is open; 0 when the bag does not sell that way.</summary>
		public int DrawPrice(int bagId, int type)
		{
			m.CardbagConfig bag = Rows<m.CardbagConfig>("CardbagConfig").Find(b => b.id == bagId && b.show == 0);
			if (bag == null || type < 0 || type > 3)
			{
				return 0;
			}
			int price = type == 0 ? bag.silver : type == 1 ? bag.gold : type == 2 ? bag.continusSilver : bag.continusGold;
			long now = NowMs();
			foreach (CardDrawActivityProto a in DrawActivities().cardDrawActivities)
			{
				if (a.cardDrawId == bagId && a.discountInfo != null && a.discountInfo.startTime <= now && now <= a.discountInfo.endTime)
				{
					price = (int)(price * (0.88f - a.discountInfo.discountId * 0.1f));
				}
			}
			return price;
		}

		void OnDraw(Connection c, ProtoMessage msg)
		{
			VariableValueProto p = msg.Data as VariableValueProto;
			EnterGameCharProto ch = c.Player.Char;
			int bagId = p != null ? p.id : 0, type = p != null ? (int)p.value : -1;
			int price = DrawPrice(bagId, type);
			bool silver = type == 0 || type == 2;
			if (price <= 0 || (silver ? ch.silver : ch.gold1 + ch.gold2) < price)
			{
				Refuse(c, "draw " + bagId + " type " + type + " costs " + price);
				return;
			}
			if (silver)
			{
				ch.silver -= price;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			}
			else
			{
				TakeGold(c, price);
			}
			int count = type < 2 ? 1 : 6;
			CardDrawedProto drawn = new CardDrawedProto();
			if (!DrawBagStars.ContainsKey(bagId))
			{
				for (int i = 0; i < count; i++)
				{
					int id = DrawBagItems[m_drawRandom.Next(DrawBagItems.Length)];
					c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = id, value = c.Player.AddItem(id, 1) });
					drawn.cards.Add(new SingleCard { id = id, value = 1 });
				}
				c.Send(MessageTypeDefine.S2C_ITEM_DRAWED, drawn);
				return;
			}
			if (ch.guideStep == NewGuideUI.DrawStep)
			{
				// The tutorial's draw: the client leaves this step to the draw scene, whose drawn card goes on.
				ch.guideStep = NewGuideUI.DrawnStep;
				c.Send(MessageTypeDefine.S2C_NEW_GUIDE_STEP_CHANGE, new IntValueProto { value = ch.guideStep });
			}
			int[] stars = DrawBagStars[bagId];
			// Plain cards of the bag's stars (no transformed or enemy cards).
			List<m.CardDataConfig> pool = Rows<m.CardDataConfig>("CardDataConfig").FindAll(d => d.id < 100000 && d.zhuanVal == 0 && d.starLvl >= stars[0] && d.starLvl <= stars[1]);
			for (int i = 0; i < count; i++)
			{
				CardProto card = c.Player.AddCard(pool[m_drawRandom.Next(pool.Count)].id, 1);
				c.Send(MessageTypeDefine.S2C_CARD_ADD, card);
				drawn.cards.Add(new SingleCard { id = card.id, value = card.level });
			}
			c.Send(MessageTypeDefine.S2C_CARD_DRAWED, drawn);
		}

		// Recipe of an item ("id:count;id:count"), or null.
		Dictionary<int, int> Recipe(int itemId)
		{
			m.itemsConfig row = Rows<m.itemsConfig>("itemsConfig").Find(r => r.itemid == itemId);
			if (row == null || string.IsNullOrEmpty(row.needItems))
			{
				return null;
			}
			Dictionary<int, int> d = new Dictionary<int, int>();
			foreach (string s in row.needItems.Split(';'))
			{
				string[] kv = s.Split(':');
				if (kv.Length == 2)
				{
					d[int.Parse(kv[0])] = int.Parse(kv[1]);
				}
			}
			return d;
		}

		int ItemType(int itemId)
		{
			m.itemsTypeConfig row = Rows<m.itemsTypeConfig>("itemsTypeConfig").Find(r => r.itemid == itemId);
			return row != null ? row.itemType : 0;
		}

		void OnComposeItems(Connection c, ProtoMessage msg)
		{
			IntValueProto p = msg.Data as IntValueProto;
			int itemId = p != null ? p.value : 0;
			Dictionary<int, int> recipe = Recipe(itemId);
			if (recipe == null || !c.Player.HasItems(recipe))
			{
				Refuse(c, "compose " + itemId);
				return;
			}
			foreach (KeyValuePair<int, int> kv in recipe)
			{
				c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = kv.Key, value = c.Player.AddItem(kv.Key, -kv.Value) });
			}
			if (ItemType(itemId) == 4)
			{
				c.Send(MessageTypeDefine.S2C_EQUIP_ADD, c.Player.AddEquip(itemId));
			}
			c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = itemId, value = c.Player.AddItem(itemId, 1) });
			c.Send(MessageTypeDefine.S2C_COMBINE_ITEM_SUCCESS, new IntValueProto { value = itemId });
		}

		// values: card instance, then the equipment (its item id as the slot sends it, or a free instance id).
		void OnDressSingleEquip(Connection c, ProtoMessage msg)
		{
			IntValuesProto p = msg.Data as IntValuesProto;
			Player pl = c.Player;
			CardProto card = p != null && p.values.Count == 2 ? pl.FindCard(p.values[0]) : null;
			EquipProto equip = card != null ? pl.FreeEquip(p.values[1]) : null;
			if (equip == null || card.equipsInstId.Exists(i => pl.FindEquip(i) != null && pl.FindEquip(i).id == equip.id))
			{
				Refuse(c, "dress " + (p != null ? string.Join(",", p.values) : ""));
				return;
			}
			if (pl.Char.equips.equips.IndexOf(equip) < 0)
			{
				pl.Char.equips.equips.Add(equip);
				c.Send(MessageTypeDefine.S2C_EQUIP_ADD, equip);
			}
			equip.ownerCardInstId = card.instId;
			card.equipsInstId.Add(equip.instId);
			c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = equip.id, value = pl.AddItem(equip.id, -1) });
			IntValuesProto r = new IntValuesProto();
			r.values.Add(card.instId);
			r.values.Add(equip.instId);
			c.Send(MessageTypeDefine.S2C_CARD_DRESSED_EQUIP, r);
		}

		m.equipsDataConfig EquipRow(int id)
		{
			return Rows<m.equipsDataConfig>("equipsDataConfig").Find(r => r.id == id);
		}

		/// <summary>Silver to raise an equipment of this colour (2 white .. 5 purple) from level to level + 1 (0 for an unknown colour).</summary>
		public int StrengthCost(int color, int level)
		{
			m.equipsExpConfig row = Rows<m.equipsExpConfig>("equipsExpConfig").Find(r => r.equiplevel == level + 1);
			if (row == null)
			{
				return 0;
			}
			return color == 2 ? row.WhiteEquipExp : color == 3 ? row.GreenEquipExp : color == 4 ? row.BlueEquipExp : color == 5 ? row.PurpleEquipExp : 0;
		}

		void OnEquipStrength(Connection c, ProtoMessage msg)
		{
			VariableValueProto p = msg.Data as VariableValueProto;
			EquipProto equip = p != null ? c.Player.FindEquip(p.id) : null;
			m.equipsDataConfig row = equip != null ? EquipRow(equip.id) : null;
			int times = row != null ? (int)Math.Min(p.value, row.maxLvl - equip.level) : 0;
			int cost = 0;
			for (int i = 0; i < times; i++)
			{
				cost += StrengthCost(row.ColorLvl, equip.level + i);
			}
			if (times <= 0 || cost <= 0 || c.Player.Char.silver < cost)
			{
				Refuse(c, "strengthen " + (p != null ? p.id + " x" + p.value : "") + " costs " + cost);
				return;
			}
			c.Player.Char.silver -= cost;
			equip.level += times;
			c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = c.Player.Char.silver });
			c.Send(MessageTypeDefine.S2C_EQUIP_LEVEL_EXPERIENCE_CHANGE, new EquipLevelExperienceProto { equipInstId = equip.instId, level = equip.level, experience = equip.experience });
		}

		// Refine: each material gives its prop2 as star experience; a star needs BuildNExp of the equipment (N = star + 1), up to 5 stars.
		void OnEquipEnchant(Connection c, ProtoMessage msg)
		{
			EquipFoodsProto p = msg.Data as EquipFoodsProto;
			EquipProto equip = p != null ? c.Player.FindEquip(p.equipInstId) : null;
			m.equipsDataConfig row = equip != null ? EquipRow(equip.id) : null;
			Dictionary<int, int> foods = new Dictionary<int, int>();
			if (p != null)
			{
				foreach (EquipFoodItemProto f in p.foodItems)
				{
					int n;
					foods.TryGetValue(f.itemId, out n);
					foods[f.itemId] = n + f.itemNum;
				}
			}
			List<m.itemsTypeConfig> types = Rows<m.itemsTypeConfig>("itemsTypeConfig");
			int exp = 0;
			foreach (KeyValuePair<int, int> kv in foods)
			{
				m.itemsTypeConfig t = types.Find(r => r.itemid == kv.Key);
				exp += kv.Value > 0 && t != null && t.itemType >= 2 && t.itemType <= 4 ? t.prop2 * kv.Value : 0;
			}
			if (row == null || equip.star >= 5 || exp <= 0 || !c.Player.HasItems(foods))
			{
				Refuse(c, "refine " + (p != null ? p.equipInstId : 0));
				return;
			}
			foreach (KeyValuePair<int, int> kv in foods)
			{
				foreach (int inst in c.Player.RemoveFreeEquips(kv.Key, kv.Value))
				{
					c.Send(MessageTypeDefine.S2C_EQUIP_REMOVE, new IntValueProto { value = inst });
				}
				c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = kv.Key, value = c.Player.AddItem(kv.Key, -kv.Value) });
			}
			int[] need = { row.Build1Exp, row.Build2Exp, row.Build3Exp, row.Build4Exp, row.Build5Exp };
			equip.starExp += exp;
			while (equip.star < 5 && need[equip.star] > 0 && equip.starExp >= need[equip.star])
			{
				equip.starExp -= need[equip.star];
				equip.star++;
			}
			if (equip.star == 5)
			{
				equip.starExp = 0;
			}
			c.Send(MessageTypeDefine.S2C_EQUIP_STAR_EXPERIENCE_CHANGE, new EquipStarExperienceProto { equipInstId = equip.instId, star = equip.star, starExp = equip.starExp });
		}
	}
}
