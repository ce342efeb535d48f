using UnityEngine;
using System.Collections.Generic;
using myth;

/// <summary>
/// Beachhead state of the main player: the cards (instIds) placed in each building and the mine,
/// the mine income, who holds my base, the bases I hold (cape collisions) and the conquer targets.
/// </summary>
public class PlayerPropertyBeachHead : MonoBehaviour
{
	public List<int> m_TrainingCards = new List<int>();
	public List<int> m_BarrackCards = new List<int>();
	public List<int> m_OrdnanceCards = new List<int>();
	public List<int> m_CouncilCards = new List<int>();
	public List<int> m_MineCards = new List<int>();

	//<<<<<<<<矿的收益：可收获的银币，每小时产量
	public int m_MineIncome;
	public int m_MineIncomePerHour;

	//<<<<<<<<占领我的人（null = 自由）
	public OccupyItemProto m_Occupier;
	//<<<<<<<<我占领的基地
	public List<OccupyItemProto> m_CapeCollinsons = new List<OccupyItemProto>();
	public List<BeachHeadTargetInfo> m_Targets = new List<BeachHeadTargetInfo>();
	/// <summary>
	/// This is true until an occupier arrives. SetOccupyInfo sets it from whether the occupier is
	/// null, and BeachHeadFree sets it back to true.
	/// </summary>
	public bool m_bFree = true;

	#region 界面调用

	public bool HasCardInBuild(int cardId)
	{
		return m_TrainingCards.Contains(cardId) || m_BarrackCards.Contains(cardId)
			|| m_OrdnanceCards.Contains(cardId) || m_CouncilCards.Contains(cardId)
			|| m_MineCards.Contains(cardId);
	}

	public List<int> GetBuildCards(BeachHeadBuildUI.BuildType type)
	{
		switch (type)
		{
			case BeachHeadBuildUI.BuildType.BT_Barrack: return m_BarrackCards;
			case BeachHeadBuildUI.BuildType.BT_Ordnance: return m_OrdnanceCards;
			case BeachHeadBuildUI.BuildType.BT_Council: return m_CouncilCards;
			case BeachHeadBuildUI.BuildType.BT_Mine: return m_MineCards;
		}
		// Any build type not listed above, including unknown values, gets the training list.
		return m_TrainingCards;
	}

	public OccupyItemProto GetCape(int id)
	{
		// Returns null when no held base has that id.
		return m_CapeCollinsons.Find(c => c.id == id);
	}

	#endregion

	#region 消息返回

	public void InitTraining(IntValuesProto proto)
	{
		SetCards(m_TrainingCards, proto);
	}

	public void InitBarrackInfo(IntValuesProto proto)
	{
		SetCards(m_BarrackCards, proto);
	}

	public void InitOrdnanceInfo(IntValuesProto proto)
	{
		SetCards(m_OrdnanceCards, proto);
	}

	public void InitCouncilInfo(IntValuesProto proto)
	{
		SetCards(m_CouncilCards, proto);
	}

	public void InitMineInfo(IntValuesProto proto)
	{
		SetCards(m_MineCards, proto);
	}

	public void SetMineIncomeInfo(MineIncomeProto proto)
	{
		m_MineIncome = proto.income;
		m_MineIncomePerHour = proto.perHour;
		// Unlike SetOccupyInfo, this merges: each cape replaces the entry with the same id or is
		// appended.
		foreach (OccupyItemProto cape in proto.capes)
		{
			AddCapeCollinson(cape);
		}
	}

	public void SetOccupyInfo(OccupyProto proto)
	{
		m_Occupier = proto.occupier;
		m_bFree = proto.occupier == null;
		m_CapeCollinsons.Clear();
		m_CapeCollinsons.AddRange(proto.capes);
	}

	public void SetTargetsInfo(BaseTargetsProto proto)
	{
		// Targets are rebuilt from scratch on every message.
		m_Targets.Clear();
		foreach (BaseTargetProto t in proto.targets)
		{
			BeachHeadTargetInfo info = new BeachHeadTargetInfo();
			info.id = t.id;
			info.name = t.name;
			info.level = t.level;
			info.rank = t.rank;
			info.leaderCardID = t.leaderCardId;
			info.leaderCardLevel = t.leaderCardLevel;
			info.hasKing = t.hasKing;
			m_Targets.Add(info);
		}
	}

	// id: the player whose base I no longer hold.
	public void RemoveCapeCollinson(int id)
	{
		m_CapeCollinsons.RemoveAll(c => c.id == id);
	}

	public void AddCapeCollinson(OccupyItemProto proto)
	{
		// A null entry is ignored. Otherwise every earlier entry with the same id is removed
		// first, so the new one replaces them and moves to the end of the list.
		if (proto != null)
		{
			RemoveCapeCollinson(proto.id);
			m_CapeCollinsons.Add(proto);
		}
	}

	public void BeachHeadFree()
	{
		Utility.DebugLog("BeachHead free");
		m_Occupier = null;
		m_bFree = true;
	}

	#endregion

	private void SetCards(List<int> cards, IntValuesProto proto)
	{
		// The list object is kept and only its contents change, so lists handed out by
		// GetBuildCards stay current. A null proto leaves the list empty.
		cards.Clear();
		if (proto != null)
		{
			cards.AddRange(proto.values);
		}
	}
}
