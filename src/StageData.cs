/// <summary>
/// One row of the stage table (m.StageConfig). m_StageType: 0 normal, 1 big, 2 activity.
/// </summary>
public class StageData
{
	public int m_ID;
	public int m_StageType;
	public int m_SectionID;
	public string m_SectionName;
	public string m_Name;
	public string sceneID;
	public int m_Energy;
	public int m_Battles;

	public void SetData(m.StageConfig info)
	{
		m_ID = info.id;
		m_StageType = info.stageType;
		m_SectionID = info.sectionId;
		m_SectionName = info.sectionName;
		m_Name = info.name;
		sceneID = info.sceneID;
		m_Energy = info.energy;
		m_Battles = info.battles;
	}
}
