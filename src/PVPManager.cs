using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PvP rank table, loaded from ClientProto/PvpRankConfig.protodata.
/// </summary>
public class PVPManager
{
	private Dictionary<int, PVPData> m_PvpDatas = new Dictionary<int, PVPData>();

	public PVPManager()
	{
		TextAsset ta = Globals.Instance.BundleManager.LoadResource("ClientProto", "PvpRankConfig.protodata") as TextAsset;
		if (ta == null)
		{
			Utility.DebugLogError("PVPManager: PvpRankConfig missing");
			return;
		}
		ProtoData<m.PvpRankConfig> pd = new ProtoData<m.PvpRankConfig>(ta.bytes);
		for (int i = 0; i < pd.Count; ++i)
		{
			PVPData data = new PVPData();
			data.SetData(pd[i]);
			m_PvpDatas[data.m_rank] = data;
		}
	}

	/// <summary>
	/// The row of rank index + 1 (callers pass rank - 1), or null.
	/// </summary>
	public PVPData GetPvpData(int index)
	{
		PVPData data;
		if (m_PvpDatas.TryGetValue(index + 1, out data))
		{
			return data;
		}
		return null;
	}
}
