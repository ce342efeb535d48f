/*
 * Shows the win or lose panel and decides which buttons apply. A win, or the reward overload,
 * offers confirm; a plain loss offers revive for m_Cost gold or leaving the stage. Confirm reports
 * through m_BattleResultShow once and then clears the delegate. Under auto battle a coroutine
 * presses confirm for the player after m_AutoConfirmTime seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Win/lose panel of a stage (GUI/BattleResultUI). A win reports through m_BattleResultShow on
/// confirm (at once under auto battle), which GUIListener.DoBattleBalance waits for; a defeat offers
/// the revive for its gold cost (SendStageRevive) or leaving the stage (SendLeaveStageCmd).
/// </summary>
public class BattleResultUI : MonoBehaviour
{
    public const int LangWin = 658;
    public const int LangLose = 659;
    public const int LangReviveCost = 660;
    public const int LangReward = 661;

    public delegate void OnBattleResultShow(bool bShow);

    [HideInInspector]
    public OnBattleResultShow m_BattleResultShow;

    public UILabel m_ResultLabel;
    public UILabel m_InfoLabel;
    public GameObject m_ConfirmBtn;
    public GameObject m_ReviveBtn;
    public GameObject m_LeaveBtn;
    /// <summary>
    /// Seconds to wait before the automatic confirm.
    /// </summary>
    public float m_AutoConfirmTime = 1.0f;

    private bool m_bWin;
    /// <summary>
    /// Gold needed to revive; only the two-argument OnShow sets it, and OnReviveClick checks it.
    /// </summary>
    private int m_Cost;

    public void OnShow(bool bWin, int cost)
    {
        Utility.DebugLog("BattleResultUI.OnShow win:" + bWin + " reviveCost:" + cost);
        m_bWin = bWin;
        m_Cost = cost;
        // The revive cost text is passed only on a loss; on a win the info label is empty.
        Show(bWin, bWin ? "" : Globals.Instance.LangManager.GetStringWithArgs(LangReviveCost, cost.ToString()));
    }

    public void OnShow(bool bWin, int silver, int exp)
    {
        Utility.DebugLog("BattleResultUI.OnShow win:" + bWin + " silver:" + silver + " exp:" + exp);
        m_bWin = bWin;
        // This overload always shows the confirm button and reward text, on a win or a loss, and
        // leaves m_Cost unchanged.
        Show(true, Globals.Instance.LangManager.GetStringWithArgs(LangReward, silver.ToString(), exp.ToString()));
        m_ResultLabel.text = Globals.Instance.LangManager.GetString(bWin ? LangWin : LangLose);
    }

    private void Show(bool bConfirm, string info)
    {
        // An analytics result is recorded each time the panel is shown, 1 for a win and 0 for a
        // loss.
        Globals.Instance.DataAnalysisManager.CollectBattleResult(m_bWin ? 1 : 0);
        m_ResultLabel.text = Globals.Instance.LangManager.GetString(m_bWin ? LangWin : LangLose);
        m_InfoLabel.text = info;
        // Confirm appears alone, or revive and leave appear together, never both sets.
        m_ConfirmBtn.SetActiveRecursively(bConfirm);
        m_ReviveBtn.SetActiveRecursively(!bConfirm);
        m_LeaveBtn.SetActiveRecursively(!bConfirm);
        if (bConfirm && Globals.Instance.AutoBattleManager.isEnableAutoBattle())
        {
            StartCoroutine(DoAutoConfirm());
        }
    }

    IEnumerator DoAutoConfirm()
    {
        yield return new WaitForSeconds(m_AutoConfirmTime);
        OnConfirmClick();
    }

    public void OnConfirmClick()
    {
        if (m_BattleResultShow != null)
        {
            // The delegate is cleared before it is called, so a manual click and the auto confirm
            // together report only once.
            OnBattleResultShow report = m_BattleResultShow;
            m_BattleResultShow = null;
            report(false);
        }
    }

    public void OnReviveClick()
    {
        PlayerPropertyMain pm = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
        // The revive is only requested when the player's gold covers m_Cost; otherwise a tip is
        // shown and nothing is sent.
        if (pm.m_gold1 < m_Cost)
        {
            Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.GoldNotEnough);
            return;
        }
        NetSender.Instance.SendStageRevive();
    }

    public void OnLeaveClick()
    {
        // Battle analytics are recorded with RewardData(null) before the leave request.
        Globals.Instance.DataAnalysisManager.CollectData_BattleData(BattleBalanceUI.RewardData(null));
        NetSender.Instance.SendLeaveStageCmd();
    }
}
