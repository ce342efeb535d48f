using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using myth;

/// <summary>
/// Replays the fights the server computed on the battle scene. Replay drives BattleSceneUI: start,
/// fighters, round banner, each round's card changes and actions (skill start, then hits or cures
/// through the casters' skill systems, whose runners refresh the blood bars as each hit lands), the
/// battle over, then the caller's end step. Stage fights continue the stage at the end; the PvP,
/// beachhead and resist fights return to their screens.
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
		Globals.Instance.DataAnalysisManager.CollectBattleID(ui.getStageStateProto().stageId);
		// Won or lost, the server says what follows: the next battle, the balance or the revive prompt.
		StartCoroutine(Replay(ui, proto, true, winner => ui.BattleContinue()));
	}

	/// <summary>
	/// The hegemony fight is replayed on the battle scene's PvP view (the target's formation from the
	/// target list, the stimulate banner for three tokens); rank, tokens, the target's status and the
	/// silver won show when it is over, then the PvP screen comes back with the result.
	/// </summary>
	public void StartPVPBattle(HegemonyBattleResultProto proto)
	{
		Utility.DebugLog("StartPVPBattle win:" + proto.win + " stimulate:" + proto.stimulate, this);
		isInPVP = true;
		m_PVPSilverIncomes = 0;
		m_LastPVPResult = proto;
		HegemonyTargetInfo[] targets = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_PvpPro.m_TargetList;
		if (proto.battle == null || targets == null || proto.slot < 0 || proto.slot >= targets.Length)
		{
			// No fight (refused): the PvP screen shows the state at once.
			PVPBattleOver(proto, false);
			return;
		}
		List<TargetSandboxSlotInfo> sandbox = targets[proto.slot].sandboxInfo.sandboxInfo;
		StartCoroutine(DoPvpReplay(proto.battle, proto.stimulate, ui => ui.OnPVPBattleShow(sandbox, proto.stimulate),
			winner => PVPBattleOver(proto, true)));
	}

	private void PVPBattleOver(HegemonyBattleResultProto proto, bool bReplayed)
	{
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
		// The silver won came while the fight played (NetReceiver.SilverChange keeps it for now).
		if (m_PVPSilverIncomes > 0)
		{
			Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle,
				Globals.Instance.LangManager.GetString(23) + "+" + m_PVPSilverIncomes);
			m_PVPSilverIncomes = 0;
		}
		isInPVP = false;
		if (bReplayed)
		{
			Globals.Instance.DataAnalysisManager.CollectData_NormalPVP(proto.win ? "1" : "0");
			LeaveBattleScene();
		}
		Globals.Instance.GUIListener.OnPvpUIShow(true);
	}

	/// <summary>
	/// The attack on a base is replayed on the beachhead view; tokens and a won base came before as
	/// pushes. Then the list of the bases I hold shows.
	/// </summary>
	public void StartBeachHeadBattle(BattleResultProto proto, bool bFlag)
	{
		Utility.DebugLog("StartBeachHeadBattle " + bFlag, this);
		isInPVP = false;
		m_LastBeachHeadResult = proto;
		m_bLastBeachHeadFlag = bFlag;
		if (proto.fighters.Count == 0)
		{
			Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(true);
			return;
		}
		StartCoroutine(DoPvpReplay(proto, false, ui => ui.OnBeachHeadBattleShow(proto.fighters, false), winner =>
		{
			Globals.Instance.DataAnalysisManager.CollectData_ConquerBattle(new string[] { winner == 0 ? "1" : "0" });
			LeaveBattleScene();
			Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(true);
		}));
	}

	/// <summary>
	/// The resistance is replayed on the beachhead view; then my base's state shows (after a won
	/// fight the freedom pushed during the replay).
	/// </summary>
	public void StartResistBattle(BaseResistanceBattleResultProto proto)
	{
		Utility.DebugLog("StartResistBattle win:" + proto.win, this);
		isInPVP = false;
		m_LastResistResult = proto;
		if (proto.battle == null)
		{
			ResistBattleOver(proto, false);
			return;
		}
		StartCoroutine(DoPvpReplay(proto.battle, false, ui => ui.OnBeachHeadBattleShow(proto.battle.fighters, proto.stimulate),
			winner => ResistBattleOver(proto, true)));
	}

	private void ResistBattleOver(BaseResistanceBattleResultProto proto, bool bReplayed)
	{
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		player.m_property.m_PvpPro.m_Token = proto.token;
		player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
		if (bReplayed)
		{
			Globals.Instance.DataAnalysisManager.CollectData_FreedomBattle(new string[] { proto.win ? "1" : "0" });
			LeaveBattleScene();
			Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(false);
		}
		else if (!proto.win)
		{
			Globals.Instance.GUIListener.OnBeachHeadOccupyUIShow(false);
		}
	}

	/// <summary>
	/// Opens the battle scene, lets show set up its PvP or beachhead view, waits until its
	/// formations stand (and the stimulate banner of a PvP fight is over), then replays battle.
	/// </summary>
	private IEnumerator DoPvpReplay(BattleResultProto battle, bool bStimulate, System.Action<BattleSceneUI> show, OnReplayOver onOver)
	{
		GUIListener gl = Globals.Instance.GUIListener;
		gl.EnterBattleScene();
		gl.OnBattleSceneUIShow(true);
		BattleSceneUI ui = gl.battleSceneUI;
		bool bDone = false;
		ui.m_OnChangeCardFinish = b => bDone = true;
		show(ui);
		while (!bDone && ui != null)
			yield return 0;
		if (bStimulate && ui != null)
		{
			bDone = false;
			ui.m_OnPVPStimulateFinish = b => bDone = true;
			ui.ShowStimulate();
			while (!bDone && ui != null)
				yield return 0;
		}
		if (ui != null)
			yield return StartCoroutine(Replay(ui, battle, false, onOver));
	}

	// As the scene's leave button: the bars come back, the scene goes, the main music plays.
	private void LeaveBattleScene()
	{
		Globals.Instance.GUIListener.EnterMainUI(false);
		Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.MainPageSound);
	}

	/// <summary>
	/// Plays proto on ui and then calls onOver with the winner (0 the bottom side, 1 the top side).
	/// bShowRound shows the stage's "n / 3" banner first (its battle of three, so not in PvP).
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
