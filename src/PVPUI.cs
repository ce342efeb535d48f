/*
 * Runs the PvP screen in two views switched by ShowView: a targets view and a sandbox view for one
 * opponent. The screen registers as an observer of the main player in Start and unregisters in
 * OnDestroy. Every Refresh simply redraws through ShowInfo, which is how replies to the requests
 * sent through NetSender reach the labels. InitPvpSandbox stores the origin, slot and target id.
 * Fight and OnCancelBattleClick later branch on that stored state, so InitPvpSandbox must run
 * before either button is used.
 */
using UnityEngine;
using System.Collections;
using myth;

/// <summary>
/// PvP screen (GUI/PVP/PVPUI). The targets view shows rank, tokens, refresh count, the daily pay
/// window and the three hegemony targets with their formations; the sandbox view shows one
/// opponent and fights it with one or three tokens. Origin of the sandbox view: 1 a hegemony
/// target, 2 a beach-head to conquer (ItemConquer), 3 resistance against my occupier.
/// </summary>
public class PVPUI : CommonUI, IObserver
{
    public const int OriginHegemony = 1;
    public const int OriginConquer = 2;
    public const int OriginResist = 3;

    public GameObject m_TargetsWnd;
    public GameObject m_SandboxWnd;
    public GameObject m_PayWnd;
    public UILabel m_RankLabel;
    public UILabel m_TokenLabel;
    public UILabel m_RefreshLabel;
    public UILabel m_ResultLabel;
    public UILabel m_SandboxLabel;
    public UILabel m_PayLabel;
    public UILabel[] m_TargetLabels;

    private bool m_bFromPVPBattle;
    private int m_Origin;
    /// <summary>
    /// This stays -1 until InitPvpSandbox sets it, and it indexes m_TargetList only when the origin
    /// is OriginHegemony.
    /// </summary>
    private int m_Slot = -1;
    /// <summary>
    /// Fight sends this id as the opponent for hegemony and conquer fights; the resistance request
    /// does not carry it.
    /// </summary>
    private int m_TargetID;

    void Start()
    {
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
    }

    void OnDestroy()
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        if (player != null)
        {
            player.Unregister(this);
        }
    }

    public ObserverType GetType()
    {
        return ObserverType.OT_PVPUI;
    }

    public void Refresh(IObservable obs, int refreshEvent)
    {
        ShowInfo();
    }

    public void Init(bool isFromPVPBattle)
    {
        Utility.DebugLog("PVPUI.Init fromBattle:" + isFromPVPBattle);
        m_bFromPVPBattle = isFromPVPBattle;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        ShowView(false);
        m_ResultLabel.text = "";
        BattleManager bm = Globals.Instance.BattleManager;
        // The last battle result is shown only when coming back from a PvP battle while the
        // BattleManager still holds one; the win text includes the silver gained.
        if (isFromPVPBattle && bm.m_LastPVPResult != null)
        {
            HegemonyBattleResultProto r = bm.m_LastPVPResult;
            m_ResultLabel.text = r.win ? Lang(707, r.silver.ToString()) : Lang(708);
            bm.isInPVP = false;
        }
        PlayerPropertyPvp pvp = Pvp();
        if (pvp.m_TargetList == null || pvp.m_TargetList.Length == 0)
        {
            // The first visit asks for targets; the server fills an empty list for free.
            NetSender.Instance.SendHegemonyRefresh(0);
        }
        ShowInfo();
    }

    public void InitPvpSandbox(int cardID, int cardLvl, string name, int rank, int slot, int instID, int origin)
    {
        Utility.DebugLog("PVPUI.InitPvpSandbox card:" + cardID + " lvl:" + cardLvl + " name:" + name + " rank:" + rank
                         + " slot:" + slot + " inst:" + instID + " origin:" + origin);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        m_Origin = origin;
        m_Slot = slot;
        m_TargetID = instID;
        ShowView(true);
        // Rank data is indexed from zero, so rank 1 reads entry 0. When no entry exists, the bare
        // rank number is shown instead of a title.
        PVPData rankData = Globals.Instance.PVPManager.GetPvpData(rank - 1);
        CardData card = Globals.Instance.CardManager.GetCardData(cardID);
        string text = Lang(712, name, rankData != null ? rankData.m_title : rank.ToString(),
            card != null ? card.m_CardName : cardID.ToString(), cardLvl.ToString());
        PlayerPropertyPvp pvp = Pvp();
        // Only a hegemony target with a valid slot gets its formation appended; the beach-head
        // origins show just the leader line.
        if (origin == OriginHegemony && pvp.m_TargetList != null && slot >= 0 && slot < pvp.m_TargetList.Length)
        {
            text += "\n" + FormationText(pvp.m_TargetList[slot].sandboxInfo);
        }
        m_SandboxLabel.text = text;
        ShowInfo();
    }

    public void HideGetPayWnd()
    {
        m_PayWnd.SetActiveRecursively(false);
    }

    public void OnCancelBattleClick()
    {
        Utility.DebugLog("PVPUI.OnCancelBattleClick origin:" + m_Origin);
        GUIListener ui = Globals.Instance.GUIListener;
        // Conquer and resistance hand control back to the matching beach-head screen; only a
        // hegemony sandbox returns to this screen's targets view.
        if (m_Origin == OriginConquer || m_Origin == OriginResist)
        {
            if (m_Origin == OriginConquer)
            {
                ui.OnBeachHeadConquerShow();
            }
            else
            {
                ui.OnBeachHeadOccupyUIShow(false);
            }
            return;
        }
        ShowView(false);
        ShowInfo();
    }

    // The sandbox view hides both bars; the screens that follow do not all turn them on again.
    public override void OnClose()
    {
        Globals.Instance.GUIListener.SetEnableFuncBtnUI(true);
        Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
        base.OnClose();
    }

    public void OnTarget0Click() { OnTargetClick(0); }
    public void OnTarget1Click() { OnTargetClick(1); }
    public void OnTarget2Click() { OnTargetClick(2); }

    private void OnTargetClick(int slot)
    {
        PlayerPropertyPvp pvp = Pvp();
        // A missing list, or a slot past its end, is ignored.
        if (pvp.m_TargetList == null || slot >= pvp.m_TargetList.Length)
        {
            return;
        }
        HegemonyTargetInfo t = pvp.m_TargetList[slot];
        TargetSandboxInfo sb = t.sandboxInfo;
        // The leader is the formation slot whose slotId equals sb.leader; if none matches, card 0
        // at level 0 is passed on.
        TargetSandboxSlotInfo leader = sb.sandboxInfo.Find(s => s.slotId == sb.leader);
        InitPvpSandbox(leader != null ? leader.cardID : 0, leader != null ? leader.cardLevel : 0, t.name, t.rank, slot, t.id, OriginHegemony);
    }

    public void OnOneTokenClick()
    {
        Fight(1);
    }

    public void OnThreeTokenClick()
    {
        Fight(3);
    }

    private void Fight(int tokens)
    {
        // Tokens are checked locally first. With too few, the sandbox text is replaced by a
        // message and no request is sent.
        if (Pvp().m_Token < tokens)
        {
            m_SandboxLabel.text = Lang(713);
            return;
        }
        switch (m_Origin)
        {
            case OriginHegemony:
                // A target whose status is 1, the value AllBeaten counts as beaten, is not fought
                // again.
                if (Pvp().m_TargetList[m_Slot].status == 1)
                {
                    return;
                }
                Globals.Instance.DataAnalysisManager.CollectPVPTarget(m_TargetID);
                // The analytics flag is true only for the three-token fight.
                Globals.Instance.DataAnalysisManager.CollectPVPFlag(tokens == 3);
                if (tokens == 1)
                    NetSender.Instance.SendHegemonyOneTokenFight(m_TargetID, false);
                else
                    NetSender.Instance.SendHegemonyThreeTokenFight(m_TargetID, false);
                break;
            case OriginConquer:
                NetSender.Instance.SendBeachHeadAttack(m_TargetID, tokens, false);
                break;
            case OriginResist:
                NetSender.Instance.SendBeachHeadResistance(tokens, false);
                break;
        }
    }

    public void OnRefreshClick()
    {
        PlayerPropertyPvp pvp = Pvp();
        // A list whose targets are all beaten is renewed for free; otherwise it costs gold.
        if (!AllBeaten(pvp))
        {
            // The gold price comes from the other-data table; if CheckGold fails, no request is
            // sent.
            int cost = (int)Globals.Instance.OtherDataManager.GetOtherData(7).m_Value;
            if (!MainPro().CheckGold(cost))
            {
                return;
            }
        }
        // The current refresh count goes with this request, while Init sends 0 and OnRankClick
        // sends -1 through the same call.
        NetSender.Instance.SendHegemonyRefresh(pvp.m_RefreshHegemonyCount);
        Globals.Instance.DataAnalysisManager.CollectPVPRefreshTimes(AllBeaten(pvp));
    }

    public void OnGetPayClick()
    {
        // Once today's pay has been taken, the button only closes the window.
        if (PayTaken())
        {
            HideGetPayWnd();
            return;
        }
        NetSender.Instance.SendHegemonyGetPay();
    }

    public void OnBuyTokenClick()
    {
        AddValueData cost = Globals.Instance.OtherDataManager.GetPvpCostDataByTimes(1);
        // The price used is that of buying once. When no cost data exists, the request is sent
        // without a gold check.
        if (cost != null && !MainPro().CheckGold(cost.m_BuyPrice))
        {
            return;
        }
        NetSender.Instance.SendBuyToken(1);
        Globals.Instance.DataAnalysisManager.CollectPVPBuyToken();
    }

    public void OnRankClick()
    {
        NetSender.Instance.SendHegemonyRefresh(-1);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.BattleManager.isInPVP = false;
        Globals.Instance.GUIListener.EnterMainUI();
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }

    /// <summary>
    /// The target labels follow the targets window. The pay window shows only in the targets view
    /// and only while today's pay is untaken.
    /// </summary>
    private void ShowView(bool sandbox)
    {
        m_TargetsWnd.SetActiveRecursively(!sandbox);
        foreach (UILabel l in m_TargetLabels)
        {
            l.gameObject.SetActiveRecursively(!sandbox);
        }
        m_SandboxWnd.SetActiveRecursively(sandbox);
        m_PayWnd.SetActiveRecursively(!sandbox && !PayTaken());
    }

    private void ShowInfo()
    {
        PlayerPropertyPvp pvp = Pvp();
        PVPData rankData = Globals.Instance.PVPManager.GetPvpData(pvp.m_RankLevel - 1);
        m_RankLabel.text = Lang(700, rankData != null ? rankData.m_title : "", pvp.m_RankLevel.ToString(), pvp.m_RankExp.ToString());
        m_TokenLabel.text = Lang(701, pvp.m_Token.ToString());
        m_RefreshLabel.text = Lang(702, pvp.m_RefreshHegemonyCount.ToString());
        m_PayLabel.text = Lang(PayTaken() ? 710 : 709);
        // The pay window is also closed here, so a Refresh that arrives after a successful pay
        // request hides it.
        if (PayTaken() && m_PayWnd.active)
        {
            HideGetPayWnd();
        }
        for (int i = 0; i < m_TargetLabels.Length; i++)
        {
            // Labels beyond the end of the target list are blank, except that the first label
            // shows a placeholder text when there are no targets at all.
            HegemonyTargetInfo t = (pvp.m_TargetList != null && i < pvp.m_TargetList.Length) ? pvp.m_TargetList[i] : null;
            // The status is clamped to 0..2 to pick one of three texts counted from 704, so a
            // status of 5 shows the same text as a status of 2.
            m_TargetLabels[i].text = t == null ? (i == 0 ? Lang(711) : "")
                : Lang(703, t.name, t.level.ToString(), t.rank.ToString(), t.power.ToString(), Lang(704 + Mathf.Clamp(t.status, 0, 2)))
                  + "\n" + FormationText(t.sandboxInfo);
        }
    }

    private string FormationText(TargetSandboxInfo sb)
    {
        string s = "";
        foreach (TargetSandboxSlotInfo slot in sb.sandboxInfo)
        {
            CardData card = Globals.Instance.CardManager.GetCardData(slot.cardID);
            // Builds a comma-separated list such as "name Lv3, 1002 Lv1", showing the card id when
            // the card is unknown.
            s += (s.Length > 0 ? ", " : "") + (card != null ? card.m_CardName : slot.cardID.ToString()) + " Lv" + slot.cardLevel;
        }
        return Lang(714, s);
    }

    private bool PayTaken()
    {
        // Pay counts as taken when the last pay day equals or passes the day number from Today.
        return Pvp().m_GetPayInfo.m_LastHegemonyPayDay >= Today();
    }

    private static bool AllBeaten(PlayerPropertyPvp pvp)
    {
        // A missing list counts as all beaten, so OnRefreshClick then skips the gold check.
        if (pvp.m_TargetList == null)
        {
            return true;
        }
        foreach (HegemonyTargetInfo t in pvp.m_TargetList)
        {
            if (t.status != 1)
                return false;
        }
        return true;
    }

    private int Today()
    {
        // Takes whole hours of CurTimeMillisecond, adds 8 and divides by 24. For example,
        // 57,600,000 ms is 16 hours, and 16 + 8 = 24 gives day 1; at 15 hours it is still day 0.
        return (int)(((MainPro().CurTimeMillisecond / 1000) / 3600 + 8) / 24);
    }

    private static PlayerPropertyPvp Pvp()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_PvpPro;
    }

    private static PlayerPropertyMain MainPro()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
    }

    private static string Lang(int id, params string[] args)
    {
        return Globals.Instance.LangManager.GetStringWithArgs(id, args);
    }
}
