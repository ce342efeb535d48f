using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player level table, loaded from ClientProto/LevelConfig.protodata.
/// </summary>
public class LevelManager
{
	private Dictionary<int, LevelData> m_LevelDatas = new Dictionary<int, LevelData>();

	public LevelManager()
	{
		TextAsset ta = Globals.Instance.BundleManager.LoadResource("ClientProto", "LevelConfig.protodata") as TextAsset;
		if (ta == null)
		{
			Utility.DebugLogError("LevelManager: LevelConfig missing");
			return;
		}
		ProtoData<m.LevelConfig> pd = new ProtoData<m.LevelConfig>(ta.bytes);
		for (int i = 0; i < pd.Count; ++i)
		{
			LevelData data = new LevelData();
			data.SetData(pd[i]);
			m_LevelDatas[data.level] = data;
		}
	}

	/// <summary>
	/// The row of level index + 1 (callers pass level - 1), or null.
	/// </summary>
	public LevelData GetLevelData(int index)
	{
		LevelData data;
		if (m_LevelDatas.TryGetValue(index + 1, out data))
		{
			return data;
		}
		return null;
	}
}
