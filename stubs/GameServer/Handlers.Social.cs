// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// The Social area: follows and follow notes, the chat relay, the mailboxes and the ranking boards,
// all answered from the stored players.
using System;
using System.Collections.Generic;
using System.IO;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		public const int SuggestedPlayers = 8;		// players offered to follow (S2C_RANDOM_FRIENDS)
		public const int RankRows = 50;				// rows of a ranking board
		public const string VipTag = " [FFD700]VIP";	// chat names of VIP players end with it (the client cuts it)

		// The mails every new character finds in its mailbox.
		internal static void FillWelcomeMails(Player p)
		{
			RewardProto gift = new RewardProto { gold = 50, silver = 2000 };
			gift.items.Add(new RewardItemProto { type = (int)RewardItemType.RIT_Item, id = 900, num = 2 });
			p.AddMail("Welcome", "Welcome, commander! Here is a gift to start with.", gift);
			p.AddMail("Server notice", "Thanks for playing. Follow other players from the Social screen.", null);
		}

		Dictionary<int, m.CardDataConfig> m_cardConfig;

		partial void RegisterSocialHandlers()
		{
			m_handlers[(int)S2CCommandIndex.ConcernPlayer] = OnConcernPlayer;
			m_handlers[(int)S2CCommandIndex.DisConcernPlayer] = OnDisConcernPlayer;
			m_handlers[(int)S2CCommandIndex.ConcernNote] = OnConcernNote;
			m_handlers[(int)S2CCommandIndex.RefreshOutherPlayerInfo] = OnSuggestPlayers;
			m_handlers[(int)S2CCommandIndex.TalkInfo] = OnTalk;
			m_handlers[(int)S2CCommandIndex.GetAllMail] = OnMailList;
			m_handlers[(int)S2CCommandIndex.GetMailInfo] = OnMailRead;
			m_handlers[(int)S2CCommandIndex.GetMailATTACH] = OnMailClaim;
			m_handlers[(int)S2CCommandIndex.DeleteMail] = OnMailDelete;
			// Negative arguments ask for a ranking board; the PvP area answers the others (target refresh).
			m_handlers[(int)S2CCommandIndex.RefreshHegGoal] = OnRankingRequest;
		}

		/// <summary>After entering the game: the follow list, the pending notes and the mail counts.</summary>
		partial void SendSocialOnEnter(Connection c)
		{
			Player me = c.Player;
			BriefPlayersProto follows = new BriefPlayersProto();
			foreach (int cid in me.Follows)
			{
				Player p = FindPlayerById(cid);
				if (p != null)
				{
					follows.concerns.Add(Brief(p, p.Follows.Contains(me.Char.cid)));
				}
			}
			c.Send(MessageTypeDefine.S2C_ALL_FRIENDS, follows);
			foreach (NoteProto note in me.Notes)
			{
				c.Send(MessageTypeDefine.S2C_NOTIFY_MESSAGE, note);
			}
			SendMailNum(c);
		}

		public Player FindPlayerById(int cid)
		{
			lock (Lock)
			{
				foreach (Player p in m_players.Values)
				{
					if (p.Char.cid == cid)
					{
						return p;
					}
				}
				return null;
			}
		}

		Connection ConnectionOf(Player p)
		{
			return Online.Find(c => c.Player == p);
		}

		BriefPlayerProto Brief(Player p, bool isFriend)
		{
			CardProto leader = p.LeaderCard;
			BriefPlayerProto b = new BriefPlayerProto { id = p.Char.cid, name = p.Name, level = p.Char.lv, isFriend = isFriend };
			b.inGame = ConnectionOf(p) != null;
			if (leader != null)
			{
				b.leaderCardId = leader.id;
				b.leaderCardLevel = leader.level;
				b.leaderCardDiamond = leader.diamondLevel;
			}
			return b;
		}

		#region follows

		void OnConcernPlayer(Connection c, ProtoMessage msg)
		{
			Follow(c.Player, ((IntValueProto)msg.Data).value);
		}

		/// <summary>
		/// Player me follows player id (refused for oneself, an unknown or an already followed player);
		/// me (when online) gets the new follow and the result, the other a note, or the friendship when
		/// he follows me too.
		/// </summary>
		public bool Follow(Player me, int id)
		{
			lock (Lock)
			{
				Player other = FindPlayerById(id);
				Connection c = ConnectionOf(me);
				if (other == null || other == me || me.Follows.Contains(id))
				{
					if (c != null)
					{
						c.Send(MessageTypeDefine.S2C_ADD_CONCEREN_FAIL, new IntValueProto { value = id });
					}
					return false;
				}
				me.Follows.Add(id);
				bool mutual = other.Follows.Contains(me.Char.cid);
				if (c != null)
				{
					BriefPlayersProto added = new BriefPlayersProto();
					added.concerns.Add(Brief(other, mutual));
					c.Send(MessageTypeDefine.S2C_ALL_CONCERNS, added);
					c.Send(MessageTypeDefine.S2C_ADD_CONCEREN_SUCCESS, new IntValueProto { value = id });
				}

				Connection oc = ConnectionOf(other);
				if (mutual)
				{
					if (oc != null)
					{
						oc.Send(MessageTypeDefine.S2C_BECOME_FRIEND, Brief(me, true));
					}
					return true;
				}
				NoteProto note = new NoteProto { playerId = me.Char.cid, name = me.Name };
				CardProto leader = me.LeaderCard;
				if (leader != null)
				{
					note.leaderCardId = leader.id;
					note.leaderCardLevel = leader.level;
				}
				other.Notes.RemoveAll(n => n.playerId == note.playerId);
				other.Notes.Add(note);
				if (oc != null)
				{
					oc.Send(MessageTypeDefine.S2C_NOTIFY_MESSAGE, note);
				}
				return true;
			}
		}

		void OnDisConcernPlayer(Connection c, ProtoMessage msg)
		{
			int id = ((IntValueProto)msg.Data).value;
			Player me = c.Player, other = FindPlayerById(id);
			bool was = me.Follows.Remove(id);
			c.Send(MessageTypeDefine.S2C_REMOVE_CONCERN, new IntValueProto { value = id });
			Connection oc = other != null ? ConnectionOf(other) : null;
			if (was && oc != null && other.Follows.Contains(me.Char.cid))
			{
				oc.Send(MessageTypeDefine.S2C_BECOME_CONCERN, new IntValueProto { value = me.Char.cid });
			}
		}

		// The player answered (followed back or dismissed) the note of player id: no reply.
		void OnConcernNote(Connection c, ProtoMessage msg)
		{
			int id = ((IntValueProto)msg.Data).value;
			c.Player.Notes.RemoveAll(n => n.playerId == id);
		}

		// Players not followed yet, the nearest in level first.
		void OnSuggestPlayers(Connection c, ProtoMessage msg)
		{
			Player me = c.Player;
			List<Player> others = Players.FindAll(p => p != me && !me.Follows.Contains(p.Char.cid));
			others.Sort((a, b) => Math.Abs(a.Char.lv - me.Char.lv) != Math.Abs(b.Char.lv - me.Char.lv)
				? Math.Abs(a.Char.lv - me.Char.lv).CompareTo(Math.Abs(b.Char.lv - me.Char.lv)) : a.Char.cid.CompareTo(b.Char.cid));
			BriefPlayersProto list = new BriefPlayersProto();
			for (int i = 0; i < others.Count && i < SuggestedPlayers; i++)
			{
				list.concerns.Add(Brief(others[i], false));
			}
			c.Send(MessageTypeDefine.S2C_RANDOM_FRIENDS, list);
		}

		#endregion

		#region chat

		void OnTalk(Connection c, ProtoMessage msg)
		{
			C2STalkProto p = (C2STalkProto)msg.Data;
			Talk(c.Player, p.channelType, p.playerId, p.msg);
		}

		/// <summary>
		/// Relays a chat line of player from: the world channel (0) to every player online, the private
		/// one (2) to the sender and the player toCid when online.
		/// </summary>
		public void Talk(Player from, int channel, int toCid, string text)
		{
			lock (Lock)
			{
				if (string.IsNullOrEmpty(text))
				{
					return;
				}
				int vip = from.Char.vip != null ? from.Char.vip.level : 0;
				S2CTalkProto t = new S2CTalkProto { channelType = channel, msg = text, sendPlayerId = from.Char.cid };
				t.sendPlayerName = from.Name + (vip > 0 ? VipTag + vip : "");
				if (channel == (int)S2CTalkProto.TALK_TYPE.TALK_WORLD)
				{
					foreach (Connection oc in Online)
					{
						oc.Send(MessageTypeDefine.S2C_TALK, t);
					}
					return;
				}
				Player to = FindPlayerById(toCid);
				if (channel != (int)S2CTalkProto.TALK_TYPE.TALK_PRIVATE || to == null || to == from)
				{
					Log("GameServer: chat on channel " + channel + " to " + toCid + " dropped");
					return;
				}
				t.recvPlayerId = to.Char.cid;
				t.recvPlayerName = to.Name;
				foreach (Connection oc in Online)
				{
					if (oc.Player == from || oc.Player == to)
					{
						oc.Send(MessageTypeDefine.S2C_TALK, t);
					}
				}
			}
		}

		#endregion

		#region mail

		/// <summary>A mail the server grants to a player (pushes the new counts when online).</summary>
		public StoredMail GrantMail(Player p, string title, string description, RewardProto reward)
		{
			lock (Lock)
			{
				StoredMail m = p.AddMail(title, description, reward);
				Connection c = ConnectionOf(p);
				if (c != null)
				{
					SendMailNum(c);
				}
				return m;
			}
		}

		void SendMailNum(Connection c)
		{
			List<StoredMail> mails = c.Player.Mails;
			c.Send(MessageTypeDefine.S2C_MAIL_NUM_INFO, new MailNumProto { totalNum = mails.Count, unreadNum = mails.FindAll(m => m.Status == 0).Count });
		}

		// Each request's awaited reply goes last: the client may move on as soon as it is in.
		// Oldest first: the client reverses the list, so the newest mail shows first.
		void OnMailList(Connection c, ProtoMessage msg)
		{
			SendMailNum(c);
			MailListProto list = new MailListProto();
			foreach (StoredMail m in c.Player.Mails)
			{
				list.mailBriefs.Add(new MailBriefProto { mailId = m.Id, title = m.Title, status = m.Status, hasReward = m.Reward != null });
			}
			c.Send(MessageTypeDefine.S2C_MAIL_LIST_INFO, list);
		}

		// A mail that is gone answers as removed, which brings the client back to its list.
		StoredMail MailOrRemoved(Connection c, ProtoMessage msg)
		{
			long id = ((LongValueProto)msg.Data).value;
			StoredMail m = c.Player.FindMail(id);
			if (m == null)
			{
				c.Send(MessageTypeDefine.S2C_MAIL_REMOVE, new LongValueProto { value = id });
			}
			return m;
		}

		void OnMailRead(Connection c, ProtoMessage msg)
		{
			StoredMail m = MailOrRemoved(c, msg);
			if (m == null)
			{
				return;
			}
			if (m.Status == 0)
			{
				m.Status = 1;
				SendMailNum(c);
			}
			MailContentProto content = new MailContentProto { title = m.Title, description = m.Description, reward = m.Reward };
			c.Send(MessageTypeDefine.S2C_MAIL_INFO, new MailProto { mailId = m.Id, status = m.Status, content = content });
		}

		void OnMailClaim(Connection c, ProtoMessage msg)
		{
			StoredMail m = MailOrRemoved(c, msg);
			if (m == null)
			{
				return;
			}
			if (m.Status != 2 && m.Reward != null)
			{
				GiveMailReward(c, m.Reward);
			}
			m.Status = 2;
			c.Send(MessageTypeDefine.S2C_MAIL_GOTTEN, new LongValueProto { value = m.Id });
		}

		void OnMailDelete(Connection c, ProtoMessage msg)
		{
			StoredMail m = MailOrRemoved(c, msg);
			if (m == null)
			{
				return;
			}
			c.Player.Mails.Remove(m);
			SendMailNum(c);
			c.Send(MessageTypeDefine.S2C_MAIL_REMOVE, new LongValueProto { value = m.Id });
		}

		// Adds the attachment to the stored player and sends each changed value (absolute, as the client sets it).
		void GiveMailReward(Connection c, RewardProto r)
		{
			EnterGameCharProto ch = c.Player.Char;
			if (r.gold > 0)
			{
				ch.gold2 += r.gold;		// granted gold (gold1 is bought gold: the client greets its rise as a top-up)
				c.Send(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, new IntValueProto { value = ch.gold2 });
			}
			if (r.silver > 0)
			{
				ch.silver += r.silver;
				c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = ch.silver });
			}
			if (r.energy > 0)
			{
				ch.energy += r.energy;
				c.Send(MessageTypeDefine.S2C_ENERGY_CHANGE, new IntValueProto { value = ch.energy });
			}
			if (r.experience > 0)
			{
				ch.exp += r.experience;		// no level-up rule here: the battle area owns it
				c.Send(MessageTypeDefine.S2C_ACCOUNT_EXPERIENCE_CHANGE, new IntValueProto { value = ch.exp });
			}
			foreach (RewardItemProto it in r.items)
			{
				if (it.type == (int)RewardItemType.RIT_Card)
				{
					for (int i = 0; i < Math.Max(1, it.num); i++)
					{
						c.Send(MessageTypeDefine.S2C_CARD_ADD, c.Player.AddCard(it.id, Math.Max(1, it.level)));
					}
					continue;
				}
				ItemProto item = ch.items.items.Find(x => x.id == it.id);
				if (item == null)
				{
					item = new ItemProto { id = it.id };
					ch.items.items.Add(item);
				}
				item.num += it.num;
				c.Send(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, new VariableValueProto { id = item.id, value = item.num });
			}
		}

		#endregion

		#region rankings

		void OnRankingRequest(Connection c, ProtoMessage msg)
		{
			int arg = ((IntValueProto)msg.Data).value;
			if (arg >= 0)
			{
				Log("GameServer: RefreshHegGoal " + arg + " (PvP target refresh) not handled by the Social area");
				return;
			}
			c.Send(MessageTypeDefine.S2C_HEGEMONY_RANKING_CHANGE, Ranking(c.Player, arg == -1 ? 0 : arg));
		}

		/// <summary>
		/// A board (0 PvP rank, -2 power, -3 level, -4 VIP) as the client reads it: the first row is the
		/// viewer's (board in leaderCardId, own rank in level, 3001 past 3000), then the best players with
		/// the user level, leader card, packed card level and diamond ((diamond+1)*10000+level), the VIP level
		/// in the low byte of cooldown and in leaderCardLevel the VIP level (board -4) or the PvP rank level.
		/// </summary>
		public BriefPlayersProto Ranking(Player viewer, int board)
		{
			lock (Lock)
			{
				List<Player> all = Players;
				all.Sort((a, b) =>
				{
					long ka = RankKey(a, board), kb = RankKey(b, board);
					return ka != kb ? kb.CompareTo(ka) : a.Char.cid.CompareTo(b.Char.cid);
				});
				int own = all.IndexOf(viewer) + 1;
				BriefPlayersProto r = new BriefPlayersProto();
				r.concerns.Add(new BriefPlayerProto { id = viewer.Char.cid, name = viewer.Name, leaderCardId = board, level = own > 3000 ? 3001 : own });
				for (int i = 0; i < all.Count && i < RankRows; i++)
				{
					Player p = all[i];
					CardProto leader = p.LeaderCard;
					int vip = p.Char.vip != null ? p.Char.vip.level : 0;
					BriefPlayerProto row = new BriefPlayerProto { id = p.Char.cid, name = p.Name, level = p.Char.lv, cooldown = vip };
					row.leaderCardLevel = board == -4 ? vip : p.Char.rankLv;
					if (leader != null)
					{
						row.leaderCardId = leader.id;
						row.leaderCardDiamond = (leader.diamondLevel + 1) * 10000 + leader.level;
					}
					r.concerns.Add(row);
				}
				return r;
			}
		}

		long RankKey(Player p, int board)
		{
			EnterGameCharProto ch = p.Char;
			switch (board)
			{
			case 0: return (long)ch.rankLv << 32 | (uint)ch.rankExp;
			case -2: return Power(p);
			case -4: return ch.vip == null ? 0 : (long)ch.vip.level << 32 | (uint)ch.vip.exp;
			default: return (long)ch.lv << 32 | (uint)ch.exp;
			}
		}

		/// <summary>Formation power: per card in the sandbox, attack plus a third of life at its level (card table).</summary>
		public int Power(Player p)
		{
			if (m_cardConfig == null)
			{
				m_cardConfig = new Dictionary<int, m.CardDataConfig>();
				string path = Path.Combine(Options.ResourcesPath, "ClientProto", "CardDataConfig.protodata");
				if (File.Exists(path))
				{
					ProtoData<m.CardDataConfig> rows = new ProtoData<m.CardDataConfig>(File.ReadAllBytes(path));
					for (int i = 0; i < rows.Count; i++)
					{
						m_cardConfig[rows[i].id] = rows[i];
					}
				}
			}
			int power = 0;
			foreach (VariableValueProto slot in p.Char.sandbox.slots.values)
			{
				CardProto card = p.FindCard((int)slot.value);
				m.CardDataConfig d;
				if (card != null && m_cardConfig.TryGetValue(card.id, out d))
				{
					power += d.baseattack + card.level * d.attackfactor + (d.baselife + card.level * d.lifefactor) / 3;
				}
			}
			return power;
		}

		#endregion
	}
}
