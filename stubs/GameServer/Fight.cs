// Stand-in for the game's servers: the fight rules. Two formations of fighters (slots 0-5 one side,
// 6-11 the other) are fought out into the BattleResultProto the client's BattleManager replays.
// Used by the stage battles (Handlers.Battle.cs); PvP and beachhead fights can use it the same way.
using System.Collections.Generic;
using System.IO;
using myth;

namespace GameServer
{
	/// <summary>One card in a fight; Hp carries over between fights of a stage.</summary>
	public class Fighter
	{
		public int Slot;			// 0-5 first side, 6-11 second side
		public int CardId;
		public int Level = 1;
		public bool IsBoss;
		public RewardItemProto Reward;	// dropped when it falls
		public int MaxHp;
		public int Hp;
		public int Attack;
		public int SkillId;
		public bool Cure;			// card type "3" heals its weakest hurt ally
		public int ChangeTo;		// card it changes into once at half hp (card data zhuanTarget), 0 none

		public bool Alive { get { return Hp > 0; } }
	}

	public class Fight
	{
		public const int MaxRounds = 30;

		static readonly Dictionary<string, Dictionary<int, m.CardDataConfig>> s_cards = new Dictionary<string, Dictionary<int, m.CardDataConfig>>();
		readonly Dictionary<int, m.CardDataConfig> m_cards;

		public Fight(string resourcesPath)
		{
			lock (s_cards)
			{
				if (!s_cards.TryGetValue(resourcesPath, out m_cards))
				{
					m_cards = new Dictionary<int, m.CardDataConfig>();
					string path = Path.Combine(resourcesPath, "ClientProto", "CardDataConfig.protodata");
					if (File.Exists(path))
					{
						ProtoData<m.CardDataConfig> rows = new ProtoData<m.CardDataConfig>(File.ReadAllBytes(path));
						for (int i = 0; i < rows.Count; i++)
						{
							m_cards[rows[i].id] = rows[i];
						}
					}
					s_cards[resourcesPath] = m_cards;
				}
			}
		}

		public m.CardDataConfig Card(int cardId)
		{
			m.CardDataConfig c;
			m_cards.TryGetValue(cardId, out c);
			return c;
		}

		/// <summary>A fighter at full health from the card's data: life and attack grow with the level.</summary>
		public Fighter Make(int slot, int cardId, int level, bool isBoss)
		{
			Fighter f = new Fighter { Slot = slot, Level = level, IsBoss = isBoss };
			SetCard(f, cardId);
			f.MaxHp = LifeOf(cardId, level);
			f.Hp = f.MaxHp;
			return f;
		}

		int LifeOf(int cardId, int level)
		{
			m.CardDataConfig c = Card(cardId);
			return c == null ? 100 : c.baselife + (level - 1) * c.lifefactor;
		}

		void SetCard(Fighter f, int cardId)
		{
			m.CardDataConfig c = Card(cardId);
			f.CardId = cardId;
			f.Attack = c == null ? 10 : c.baseattack + (f.Level - 1) * c.attackfactor;
			f.SkillId = c == null ? 1 : c.mainSkillID;
			f.Cure = c != null && c.cardTypeName == "3";
			f.ChangeTo = c != null && c.zhuanTarget > 0 && Card(c.zhuanTarget) != null ? c.zhuanTarget : 0;
		}

		/// <summary>
		/// Rounds of turns (slot 0, 6, 1, 7 ... 5, 11; fallen fighters skip) until a side has no
		/// fighter standing, at most MaxRounds; then the second side wins. An attack deals the
		/// attacker's attack to the foe in its column (front, then back, then any); a cure card heals
		/// its weakest hurt ally by its attack, or attacks when no ally is hurt. At the start of a
		/// round a second-side card at half health or less changes into its zhuanTarget card once.
		/// Fighters' Hp is left as the fight ends.
		/// </summary>
		public BattleResultProto Run(List<Fighter> fighters)
		{
			BattleResultProto r = new BattleResultProto();
			Fighter[] bySlot = new Fighter[12];
			foreach (Fighter f in fighters)
			{
				bySlot[f.Slot] = f;
				r.fighters.Add(new FighterProto { id = f.Slot, cardId = f.CardId, isBoss = f.IsBoss, maxHp = f.MaxHp });
			}
			r.winner = 1;
			for (int round = 1; round <= MaxRounds && SideAlive(bySlot, 0) && SideAlive(bySlot, 6); round++)
			{
				BattleRoundProto rp = new BattleRoundProto { round = round };
				for (int s = 6; s < 12; s++)
				{
					Fighter f = bySlot[s];
					if (f != null && f.Alive && f.ChangeTo > 0 && f.Hp * 2 <= f.MaxHp)
					{
						SetCard(f, f.ChangeTo);
						f.ChangeTo = 0;
						rp.changeCards.Add(new ChangeCardProto { slotId = s, toCardId = f.CardId });
					}
				}
				for (int i = 0; i < 12; i++)
				{
					Fighter f = bySlot[i % 2 == 0 ? i / 2 : 6 + i / 2];
					if (f == null || !f.Alive)
						continue;
					int foeBase = f.Slot < 6 ? 6 : 0;
					if (!SideAlive(bySlot, foeBase))
						break;
					rp.actions.Add(Act(f, bySlot, foeBase));
				}
				r.rounds.Add(rp);
			}
			if (SideAlive(bySlot, 0) && !SideAlive(bySlot, 6))
			{
				r.winner = 0;
			}
			return r;
		}

		BattleActionProto Act(Fighter f, Fighter[] bySlot, int foeBase)
		{
			BattleActionProto a = new BattleActionProto();
			a.startSkill = new StartSkillProto { actorId = f.Slot, skillId = f.SkillId };
			Fighter target = f.Cure ? WeakestHurt(bySlot, 6 - foeBase) : null;
			if (target != null)
			{
				int heal = System.Math.Min(f.Attack, target.MaxHp - target.Hp);
				target.Hp += heal;
				a.isCure = true;
				a.effects.Add(Effect(f, target, heal, null));
				return a;
			}
			int col = f.Slot % 3;
			target = Standing(bySlot, foeBase + col) ?? Standing(bySlot, foeBase + col + 3);
			for (int s = foeBase; target == null && s < foeBase + 6; s++)
			{
				target = Standing(bySlot, s);
			}
			int dmg = System.Math.Min(f.Attack, target.Hp);
			target.Hp -= dmg;
			a.effects.Add(Effect(f, target, dmg, target.Alive ? null : target.Reward));
			return a;
		}

		static BeEffectProto Effect(Fighter caster, Fighter target, int change, RewardItemProto reward)
		{
			return new BeEffectProto { actorId = target.Slot, casterId = caster.Slot, skillId = caster.SkillId,
				changeHp = change, curHp = target.Hp, reward = reward, hitPoint = 1 };
		}

		static Fighter Standing(Fighter[] bySlot, int s)
		{
			return bySlot[s] != null && bySlot[s].Alive ? bySlot[s] : null;
		}

		static Fighter WeakestHurt(Fighter[] bySlot, int sideBase)
		{
			Fighter best = null;
			for (int s = sideBase; s < sideBase + 6; s++)
			{
				Fighter f = Standing(bySlot, s);
				if (f != null && f.Hp < f.MaxHp && (best == null || (long)f.Hp * best.MaxHp < (long)best.Hp * f.MaxHp))
					best = f;
			}
			return best;
		}

		static bool SideAlive(Fighter[] bySlot, int sideBase)
		{
			for (int s = sideBase; s < sideBase + 6; s++)
			{
				if (Standing(bySlot, s) != null)
					return true;
			}
			return false;
		}
	}
}
