/// <summary>
/// One row of the player level table (m.LevelConfig).
/// </summary>
public class LevelData
{
	public int level;
	public int needExp;
	public int maxEnergy;
	public int baseSlots;
	public int leaderShip;

	public void SetData(m.LevelConfig info)
	{
		level = info.level;
		needExp = info.needExp;
		maxEnergy = info.maxEnergy;
		baseSlots = info.baseSlots;
		leaderShip = info.leaderShip;
	}
}
