// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Home area state of a stored player beyond the snapshot: action counts the quests check, gift codes used.
using System.Collections.Generic;
using myth;

namespace GameServer
{
	public partial class Player
	{
		public readonly Dictionary<int, int> QuestCounts = new Dictionary<int, int>();	// quest condition -> times done
		public readonly HashSet<string> UsedCoupons = new HashSet<string>();

		/// <summary>A new player gets every quest of the quest table, unfinished.</summary>
		void CreateHome(ServerOptions o)
		{
			foreach (m.QuestConfig q in Server.Table<m.QuestConfig>(o, "QuestConfig"))
			{
				Char.quests.quests.Add(new QuestProto { questId = q.id, finished = false });
			}
		}

		public int Gold
		{
			get { return Char.gold1 + Char.gold2; }
		}
	}
}
