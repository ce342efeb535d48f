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
		Utility.DebugLog("StartPVPBattle win:" + proto.win + " stimulate:" + proto.stimulate, this);
		isInPVP = true;
		m_PVPSilverIncomes = 0;
		m_LastPVPResult = proto;
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyPvp pvp = player.m_property.m_PvpPro;
		pvp.m_Token = proto.token;
		pvp.m_RankExp = proto.rankExp;
		pvp.m_RankLevel = proto.rankLv;
		if (pvp.m_TargetList != null)
		{
			pvp.PvpTargetStatusChange(proto.slot, proto.status);
		}
		player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
		// Until the replay (issue 11) lands, the PvP screen shows the outcome at once.
		Globals.Instance.GUIListener.OnPvpUIShow(true);
	}

	public void StartBeachHeadBattle(BattleResultProto proto, bool bFlag)
	{
		Utility.DebugLog("StartBeachHeadBattle " + bFlag, this);
		isInPVP = false;
		m_LastBeachHeadResult = proto;
		m_bLastBeachHeadFlag = bFlag;
		// Tokens and a won base came before as pushes. Until the replay (issue 11) lands, the
		// list of the bases I hold shows at once.
		Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(true);
	}

	public void StartResistBattle(BaseResistanceBattleResultProto proto)
	{
		Utility.DebugLog("StartResistBattle win:" + proto.win, this);
		isInPVP = false;
		m_LastResistResult = proto;
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		player.m_property.m_PvpPro.m_Token = proto.token;
		player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
		// Until the replay (issue 11) lands, my base's state shows at once; after a won fight the
		// freedom that follows (NetReceiver.BeachHeadFree → PVPUI.OnCancelBattleClick) shows it.
		if (!proto.win)
		{
			Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(false);
		}
	}
}
