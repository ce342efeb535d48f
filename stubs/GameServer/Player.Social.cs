// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// A player's social state: the players followed, the follow notes not answered yet, the mailbox.
using System.Collections.Generic;
using myth;

namespace GameServer
{
	public class StoredMail
	{
		public long Id;
		public int Status;			// 0 new, 1 read, 2 attachment claimed
		public string Title;
		public string Description;
		public RewardProto Reward;	// null: no attachment
	}

	public partial class Player
	{
		public readonly List<int> Follows = new List<int>();			// cids of the players followed
		public readonly List<NoteProto> Notes = new List<NoteProto>();	// "followed you" notes
		public long NextMailId = 1;
		List<StoredMail> m_mails;

		/// <summary>The mailbox; a new character's holds the server's welcome mails.</summary>
		public List<StoredMail> Mails
		{
			get
			{
				if (m_mails == null)
				{
					m_mails = new List<StoredMail>();
					Server.FillWelcomeMails(this);
				}
				return m_mails;
			}
		}

		public StoredMail AddMail(string title, string description, RewardProto reward)
		{
			StoredMail m = new StoredMail { Id = NextMailId++, Title = title, Description = description, Reward = reward };
			Mails.Add(m);
			return m;
		}

		public StoredMail FindMail(long id)
		{
			return Mails.Find(m => m.Id == id);
		}

		public CardProto LeaderCard
		{
			get
			{
				VariableValueProto slot = Char.sandbox.slots.values.Find(v => v.id == Char.sandbox.leader);
				return slot != null ? FindCard((int)slot.value) : null;
			}
		}
	}
}
