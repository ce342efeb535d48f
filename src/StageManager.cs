using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage table, loaded from ClientProto/StageConfig.protodata, by type (0 normal, 1 big,
/// 2 activity), by id and by section in file order.
/// </summary>
public class StageManager
{
	public const int TypeCount = 3;

	private Dictionary<int, StageData>[] m_Stages = new Dictionary<int, StageData>[TypeCount];
	private Dictionary<int, List<StageData>>[] m_Sections = new Dictionary<int, List<StageData>>[TypeCount];
	private List<int>[] m_SectionIDs = new List<int>[TypeCount];

	public StageManager()
	{
		for (int t = 0; t < TypeCount; t++)
		{
			m_Stages[t] = new Dictionary<int, StageData>();
			m_Sections[t] = new Dictionary<int, List<StageData>>();
			m_SectionIDs[t] = new List<int>();
		}
		TextAsset ta = Globals.Instance.BundleManager.LoadResource("ClientProto", "StageConfig.protodata") as TextAsset;
		if (ta == null)
		{
			Utility.DebugLogError("StageManager: StageConfig missing");
			return;
		}
		ProtoData<m.StageConfig> pd = new ProtoData<m.StageConfig>(ta.bytes);
		for (int i = 0; i < pd.Count; ++i)
		{
			StageData data = new StageData();
			data.SetData(pd[i]);
			int t = data.m_StageType;
			if (t < 0 || t >= TypeCount)
			{
				Utility.DebugLogWarning("StageManager: stage " + data.m_ID + " has type " + t);
				continue;
			}
			m_Stages[t][data.m_ID] = data;
			List<StageData> section;
			if (!m_Sections[t].TryGetValue(data.m_SectionID, out section))
			{
				section = new List<StageData>();
				m_Sections[t].Add(data.m_SectionID, section);
				m_SectionIDs[t].Add(data.m_SectionID);
			}
			section.Add(data);
		}
	}

	public StageData GetStageData(int id, out bool bEnd)
	{
		return GetData(0, id, out bEnd);
	}

	public StageData GetBigStageData(int id, out bool bEnd)
	{
		return GetData(1, id, out bEnd);
	}

	public StageData GetActStageData(int id)
	{
		bool bEnd;
		return GetData(2, id, out bEnd);
	}

	/// <summary>
	/// Section ids of a stage type, in file order.
	/// </summary>
	public List<int> GetSectionIDs(int stageType)
	{
		return m_SectionIDs[stageType];
	}

	/// <summary>
	/// The stages of a section in file order (empty when unknown).
	/// </summary>
	public List<StageData> GetSectionStages(int stageType, int sectionID)
	{
		List<StageData> section;
		if (m_Sections[stageType].TryGetValue(sectionID, out section))
		{
			return section;
		}
		return new List<StageData>();
	}

	// bEnd: the stage is the last of its section.
	private StageData GetData(int stageType, int id, out bool bEnd)
	{
		bEnd = false;
		StageData data;
		if (!m_Stages[stageType].TryGetValue(id, out data))
		{
			return null;
		}
		List<StageData> section = m_Sections[stageType][data.m_SectionID];
		bEnd = section[section.Count - 1] == data;
		return data;
	}
}
