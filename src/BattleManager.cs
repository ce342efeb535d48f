using System.Collections;
using UnityEngine;
using myth;

/// <summary>
/// Replays the fights the server computed on the battle scene. Replay drives BattleSceneUI: start,
/// fighters, round banner, each round's card changes and actions (skill start, then hits or cures
/// through the casters' skill systems, whose runners refresh the blood bars as each hit lands), the
/// battle over, then the caller's end step. Stage fights continue the stage at the end; the PvP,
/// beachhead and resist fights keep their result for their own replays.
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

	//<<<<<<<<两次出手间隔(秒, 随战斗速度缩放)
	public float m_ActionTime = 0.5f;
	public float m_SkillTime = 0.3f;
	const float MAX_HIT_WAIT = 5f;

	public delegate void OnReplayOver(int winner);

	public void StartBattle(BattleResultProto proto)
	{
		Utility.DebugLog("StartBattle", this);
		isInPVP = false;
		m_LastBattleResult = proto;
		BattleSceneUI ui = Globals.Instance.GUIListener.battleSceneUI;
		if (ui == null)
		{
			return;
		}
		// Won or lost, the server says what follows: the next battle, the balance or the revive prompt.
		StartCoroutine(Replay(ui, proto, true, winner => ui.BattleContinue()));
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

	/// <summary>
	/// Plays proto on ui and then calls onOver with the winner (0 the bottom side, 1 the top side).
	/// bShowRound shows the stage's "n / 3" banner first (it needs the stage state, so not in PvP).
	/// Stops quietly when the scene goes away.
	/// </summary>
	public IEnumerator Replay(BattleSceneUI ui, BattleResultProto proto, bool bShowRound, OnReplayOver onOver)
	{
		bool bDone = false;
		ui.m_OnChangeCardFinish = b => bDone = true;
		ui.StartBattle();
		ui.SetFighterInfo(proto.fighters, true);
		if (bShowRound)
		{
			ui.ShowRound();
			while (!bDone && ui != null)
				yield return 0;
		}
		foreach (BattleRoundProto round in proto.rounds)
		{
			if (ui == null)
				yield break;
			ui.SetRoundCound(round.round);
			if (round.changeCards.Count > 0)
			{
				bDone = false;
				ui.BattleChangeCard(round.changeCards);
				while (!bDone && ui != null)
					yield return 0;
			}
			foreach (BattleActionProto act in round.actions)
			{
				if (ui == null)
					yield break;
				ui.ActBattleStartSkill(act.startSkill);
				yield return new WaitForSeconds(m_SkillTime);
				if (ui == null)
					yield break;
				foreach (BeEffectProto e in act.effects)
				{
					if (act.isCure)
						ui.ActBeCure(e);
					else
						ui.ActBeAttack(e);
				}
				yield return new WaitForSeconds(m_ActionTime);
			}
		}
		// The last hits land when their runners are done.
		float waited = 0;
		while (ui != null && ui.GetComponentInChildren<SkillRunner>() != null && waited < MAX_HIT_WAIT)
		{
			waited += Time.deltaTime;
			yield return 0;
		}
		if (ui == null)
			yield break;
		bool bOver = false;
		ui.m_OnBattleOver = b => bOver = true;
		ui.BattleOver(proto.winner);
		while (!bOver && ui != null)
			yield return 0;
		if (ui != null && onOver != null)
			onOver(proto.winner);
	}
}
