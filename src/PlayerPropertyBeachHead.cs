using UnityEngine;
using System.Collections.Generic;
using myth;

/// <summary>
/// Beachhead state of the main player: the cards placed in each building, the mine income, the
/// occupation and the conquer targets. Messages whose fields no screen reads yet are kept whole.
/// </summary>
public class PlayerPropertyBeachHead : MonoBehaviour
{
	public List<int> m_TrainingCards = new List<int>();
	public List<int> m_BarrackCards = new List<int>();
	public List<int> m_OrdnanceCards = new List<int>();
	public List<int> m_CouncilCards = new List<int>();
	public List<int> m_MineCards = new List<int>();

	public MineIncomeProto m_MineIncomeInfo;
	public OccupyProto m_OccupyInfo;
	public BaseTargetsProto m_TargetsInfo;
	// Entries pushed one by one (AddCapeCollinson); RemoveCapeCollinson takes a list index.
	public List<OccupyItemProto> m_CapeCollinsons = new List<OccupyItemProto>();
	public bool m_bFree = false;

	#region 界面调用

	public bool HasCardInBuild(int cardId)
	{
		return m_TrainingCards.Contains(cardId) || m_BarrackCards.Contains(cardId)
			|| m_OrdnanceCards.Contains(cardId) || m_CouncilCards.Contains(cardId)
			|| m_MineCards.Contains(cardId);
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
		m_MineIncomeInfo = proto;
	}

	public void SetOccupyInfo(OccupyProto proto)
	{
		m_OccupyInfo = proto;
		m_bFree = false;
	}

	public void SetTargetsInfo(BaseTargetsProto proto)
	{
		m_TargetsInfo = proto;
	}

	public void RemoveCapeCollinson(int index)
	{
		if (index >= 0 && index < m_CapeCollinsons.Count)
		{
			m_CapeCollinsons.RemoveAt(index);
		}
		else
		{
			Utility.DebugLogWarning("RemoveCapeCollinson: no entry " + index);
		}
	}

	public void AddCapeCollinson(OccupyItemProto proto)
	{
		if (proto != null)
		{
			m_CapeCollinsons.Add(proto);
		}
	}

	public void BeachHeadFree()
	{
		Utility.DebugLog("BeachHead free");
		m_OccupyInfo = null;
		m_bFree = true;
	}

	#endregion

	private void SetCards(List<int> cards, IntValuesProto proto)
	{
		cards.Clear();
		if (proto != null)
		{
			cards.AddRange(proto.values);
		}
	}
}
