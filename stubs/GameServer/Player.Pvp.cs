// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// A player's PvP and beach-head state beyond the client snapshot (tokens, refresh count, rank and
// the buildings' cards stay in Char).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public readonly PvpState Pvp = new PvpState();
	}

	public class PvpState
	{
		public long TokenAt;			// tokens recover from this time on; 0 = never counted (full)
		public int TokenBuys, TokenBuyDay;	// token purchases today
		public long MineSince;			// own mine silver counts from here; 0 = not started
		public int MineBank;			// own mine silver made before MineSince, not harvested
		public Player Occupier;			// who holds my base, or null
		public long OccupiedAt, OccupiedUntil;
		public long OccupierHarvestAt;		// the occupier's share counts from here
		public readonly List<Player> Capes = new List<Player>();	// bases I hold
	}
}
