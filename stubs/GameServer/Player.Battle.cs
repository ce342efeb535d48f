// Stand-in for the game's servers: a player's stage in progress (beyond the client snapshot, whose
// stageState mirrors it so that a login resumes the stage).
using System.Collections.Generic;
using myth;

namespace GameServer
{
	public partial class Player
	{
		public StageRun Stage;
	}

	public class StageRun
	{
		public StageSetup Setup;
		public int StageType;		// 0 normal, 1 big, 2 activity
		public int ActivityId;		// activity stages: the activity the stage belongs to
		public int Battle;			// 0-2
		public bool Won;			// the fight of the current battle is won
		public List<Fighter> Enemies = new List<Fighter>();
		public BriefPlayerProto Helper;
		public StageStateProto State;	// as last sent (also EnterGameCharProto.stageState)
	}
}
