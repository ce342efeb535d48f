using UnityEngine;
using myth;

/// <summary>
/// Receives the fight results the server computed. For now it keeps the last result of each
/// kind; the replay of the fight is added by the battle work.
/// </summary>
public class BattleManager : MonoBehaviour
{
	public bool isInPVP = false;
	public int m_PVPSilverIncomes = 0;

	public BattleResultProto m_LastBattleResult;
	public HegemonyBattleResultProto m_LastPVPResult;
	public BattleResultProto m_LastBeachHeadResult;
	public bool m_bLastBeachHeadFlag;
	public BaseResistanceBattleResultProto m_LastResistResult;

	public void StartBattle(BattleResultProto proto)
	{
		Utility.DebugLog("StartBattle", this);
		isInPVP = false;
		m_LastBattleResult = proto;
	}

	public void StartPVPBattle(HegemonyBattleResultProto proto)
	{
		Utility.DebugLog("StartPVPBattle", this);
		isInPVP = true;
		m_PVPSilverIncomes = 0;
		m_LastPVPResult = proto;
	}

	public void StartBeachHeadBattle(BattleResultProto proto, bool bFlag)
	{
		Utility.DebugLog("StartBeachHeadBattle " + bFlag, this);
		isInPVP = false;
		m_LastBeachHeadResult = proto;
		m_bLastBeachHeadFlag = bFlag;
	}

	public void StartResistBattle(BaseResistanceBattleResultProto proto)
	{
		Utility.DebugLog("StartResistBattle", this);
		isInPVP = false;
		m_LastResistResult = proto;
	}
}
