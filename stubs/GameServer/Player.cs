// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// A stored player: the account, and its whole state kept as the snapshot the client receives.
using myth;

namespace GameServer
{
	public partial class Player
	{
		public const int LeaderSlot = 0;
		public const int HelperSlot = 1;	// sandbox slot where a chosen helper stands

		public string Passport;
		public EnterGameCharProto Char;
		public int NextInstId = 1;		// instance ids of cards and equips

		public string Name
		{
			get { return Char.name; }
		}

		public int NewInstId()
		{
			return NextInstId++;
		}

		public CardProto AddCard(int cardId, int level)
		{
			CardProto card = new CardProto();
			card.instId = NewInstId();
			card.id = cardId;
			card.level = level;
			Char.cards.cards.Add(card);
			return card;
		}

		public CardProto FindCard(int instId)
		{
			return Char.cards.cards.Find(c => c.instId == instId);
		}

		/// <summary>A new player at level 1, the chosen card as leader in the sandbox; every block present and empty.</summary>
		public static Player Create(string passport, int cid, string name, int leaderCardId, ServerOptions o, int energy)
		{
			EnterGameCharProto c = new EnterGameCharProto();
			c.cid = cid;
			c.name = name;
			c.gold1 = o.StartGold;
			c.silver = o.StartSilver;
			c.energy = energy;
			c.lv = 1;
			c.cards = new CardsProto();
			c.items = new ItemsProto();
			c.stages = new StagesProto();
			c.stages.currentNormalStageId = 1;
			c.sandbox = new SandboxProto();
			c.sandbox.slots = new VariableValuesProto();
			c.vip = new VipProto();
			c.contSign = new ContSignProto();
			c.equips = new EquipsProto();
			c.training = new IntValuesProto();
			c.barrack = new IntValuesProto();
			c.ordnance = new IntValuesProto();
			c.council = new IntValuesProto();
			c.mine = new IntValuesProto();
			c.quests = new QuestsProto();
			c.hegemonyTargets = new HegemonyTargetsProto();
			c.rankLv = 1;
			c.guideStep = o.GuideStep;

			Player p = new Player();
			p.Passport = passport;
			p.Char = c;
			CardProto leader = p.AddCard(leaderCardId, 1);
			c.sandbox.leader = LeaderSlot;
			c.sandbox.helper = HelperSlot;
			c.sandbox.slots.values.Add(new VariableValueProto { id = LeaderSlot, value = leader.instId });
			p.CreateHome(o);
			return p;
		}
	}
}
