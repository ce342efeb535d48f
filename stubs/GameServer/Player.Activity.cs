// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// A player's state for sign-in, cumulative login, timed activities and payment, beyond the client snapshot.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public int LastLoginDay;		// server day (Server.Day) of the last entry into the game; 0 = never
		public int AccuLoginTaken;		// adduploginGiftConfig rows already rewarded
		public int ActivityDay;			// the day ActivityTaken belongs to
		public readonly HashSet<long> ActivityTaken = new HashSet<long>();	// activityId * 1000 + itemId taken that day
	}
}
