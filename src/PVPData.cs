/// <summary>
/// One row of the PvP rank table (m.PvpRankConfig): the title of the rank and its bonuses.
/// </summary>
public class PVPData
{
	public int m_rank;
	public string m_title;
	public float m_upAttack;
	public float m_upLife;

	public void SetData(m.PvpRankConfig info)
	{
		m_rank = info.rank;
		m_title = info.title;
		m_upAttack = info.upAttack;
		m_upLife = info.upLife;
	}
}
