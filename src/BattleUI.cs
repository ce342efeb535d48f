/*
 * Runs the stage screen as a small state machine. m_ListType says which list is shown, and
 * m_SectionID, m_StageID and m_bBig remember how the player got there, so Return and
 * RefreshBattleList can rebuild the right list. Stage rows lead to OnStageClick, which checks
 * energy and remaining times before listing helpers. A helper choice then enters either the normal
 * stage or, when m_ActID ≥ 0, the activity stage. Auto battle goes through the same clicks by
 * finding rows by name ("stage"+id, "helper"+id) after returning from a stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage list screen (GUI/Panel-Battle): sections (ItemMu) of normal stages, or of big stages from
/// the boss button; a section's stages (ItemBattle, locked past the player's progress); then the
/// helpers (ItemSelectFriend: the offered, followed and friend players, or none) whose choice enters the
/// stage. An activity stage shows only the helpers and enters with SendNormalActEnterStageCmd.
/// </summary>
public class BattleUI : CommonUI
{
    public const int LangEnergy = 650;
    public const int LangNoEnergy = 651;
    public const int LangLocked = 652;
    public const int LangCleared = 653;
    public const int LangNormalTitle = 654;
    public const int LangBigTitle = 655;
    public const int LangHelperTitle = 656;
    public const int LangNoTimes = 657;

    public GameObject m_Grid;
    public UILabel m_TitleLabel;
    public GameObject m_NoHelperBtn;

    enum ListType { None, Sections, BigSections, Stages, BigStages, Helpers }
    private ListType m_ListType = ListType.None;
    private int m_SectionID;
    private int m_StageID;
    private bool m_bBig;
    /// <summary>
    /// −1 means a normal stage; OnSelectFriendShowFromActive sets an activity id, and Enter then
    /// uses the activity command.
    /// </summary>
    private int m_ActID = -1;
    private int m_ActIndex;

    public void InitFubenList(bool bNewGuide)
    {
        ShowSections(0);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnBossBtnClick()
    {
        ShowSections(1);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void InitBattleList(int sectionId)
    {
        ShowStages(0, sectionId);
    }

    public void InitBigBattleList(int sectionId)
    {
        ShowStages(1, sectionId);
    }

    //<<<<<<<<能量变化后刷新当前列表
    public void RefreshBattleList()
    {
        // Rebuilds only the section or stage lists; an open helper list is left as it is.
        if (m_ListType == ListType.Sections || m_ListType == ListType.BigSections)
        {
            ShowSections(m_ListType == ListType.Sections ? 0 : 1);
        }
        else if (m_ListType == ListType.Stages || m_ListType == ListType.BigStages)
        {
            ShowStages(m_ListType == ListType.Stages ? 0 : 1, m_SectionID);
        }
    }

    /// <summary>
    /// Back from a stage: the list of its section. With auto battle on, a normal stage is entered
    /// again with the same helper.
    /// </summary>
    public void BackToBattleUIFromStage(int stageID, int stageType)
    {
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        bool bEnd;
        // stageType 1 looks the stage up as a big stage, any other value as a normal stage.
        StageData sd = stageType == 1 ? Globals.Instance.StageManager.GetBigStageData(stageID, out bEnd)
            : Globals.Instance.StageManager.GetStageData(stageID, out bEnd);
        if (sd == null)
        {
            // An unknown stage falls back to the section list of its type.
            ShowSections(stageType == 1 ? 1 : 0);
            return;
        }
        ShowStages(sd.m_StageType, sd.m_SectionID);

        // Only normal stages rerun automatically.
        if (Globals.Instance.AutoBattleManager.isEnableAutoBattle() && stageType == 0)
        {
            StartCoroutine(DoAutoEnter());
        }
    }

    // The old battle scene goes away with a delay; the stage is entered again once it is gone.
    IEnumerator DoAutoEnter()
    {
        while (Globals.Instance.GUIListener.battleSceneUI != null)
        {
            // Waits one frame at a time.
            yield return 0;
        }
        AutoBattleManager abm = Globals.Instance.AutoBattleManager;
        Transform row = m_Grid.transform.Find("stage" + abm.battleStageID);
        if (row != null && abm.isEnableAutoBattle())
        {
            // Clicking the stage goes through OnStageClick. If the energy or times check fails,
            // auto battle is turned off and the list stays on stages, so the check below enters
            // nothing.
            row.GetComponent<ItemBattle>().OnClick();
            // Looks for the helper recorded by AutoBattleManager; without that row, and with the
            // helper list showing, the stage is entered without a helper.
            Transform helper = m_Grid.transform.Find("helper" + abm.friendID);
            if (helper != null)
                helper.GetComponent<ItemSelectFriend>().OnClick();
            else if (m_ListType == ListType.Helpers)
                OnNoHelperClick();
        }
    }

    public void OnSelectFriendShowFromActive(int act, int index)
    {
        m_ActID = act;
        m_ActIndex = index;
        ShowHelpers(-1, false);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        // Back steps: helpers return to stages (except for an activity), stages return to their
        // sections, big sections return to normal sections, and anything else goes to the main
        // page.
        if (m_ListType == ListType.Helpers && m_ActID < 0)
        {
            ShowStages(m_bBig ? 1 : 0, m_SectionID);
        }
        else if (m_ListType == ListType.Stages || m_ListType == ListType.BigStages)
        {
            ShowSections(m_ListType == ListType.Stages ? 0 : 1);
        }
        else if (m_ListType == ListType.BigSections)
        {
            ShowSections(0);
        }
        else
        {
            Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
        }
    }

    //<<<<<<<<不带助战进入
    public void OnNoHelperClick()
    {
        AutoBattleManager abm = Globals.Instance.AutoBattleManager;
        // Clearing the recorded helper means an auto rerun also goes without one.
        abm.friendID = 0;
        abm.itemfriend = null;
        Enter(0);
    }

    private void Enter(int friendID)
    {
        if (m_ActID >= 0)
        {
            NetSender.Instance.SendNormalActEnterStageCmd(m_ActID, m_ActIndex, friendID, false);
        }
        else
        {
            NetSender.Instance.SendEnterStageCmd(m_StageID, m_bBig, friendID, false);
        }
    }

    private PlayerPropertyMain MainPro
    {
        get { return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro; }
    }

    private bool IsLocked(StageData sd)
    {
        StageInfo si = MainPro.m_StageInfo;
        // A stage is locked past the player's progress for its type. With currentNormalStageID 12,
        // stage 13 is locked, 12 is open and 11 counts as cleared.
        return sd.m_ID > (sd.m_StageType == 1 ? si.currentBigStageID : si.currentNormalStageID);
    }

    private void ShowSections(int stageType)
    {
        ClearRows();
        m_ListType = stageType == 0 ? ListType.Sections : ListType.BigSections;
        m_TitleLabel.text = Globals.Instance.LangManager.GetString(stageType == 0 ? LangNormalTitle : LangBigTitle);
        // Every section row shows the icon of card 100002.
        CardData icon = Globals.Instance.CardManager.GetCardData(100002);
        StageManager sm = Globals.Instance.StageManager;
        foreach (int sid in sm.GetSectionIDs(stageType))
        {
            List<StageData> stages = sm.GetSectionStages(stageType, sid);
            // A section counts as locked when its first stage is; stages[0] assumes every listed
            // section has at least one stage.
            int state = IsLocked(stages[0]) ? 1 : 0;
            ItemMu row = AddRow<ItemMu>("GUI/Battle/ItemMu", "section" + sid);
            row.m_SectionID = sid;
            // The row shows the section name and the name of its last stage.
            row.SetData(stages[0].m_SectionName, stages[stages.Count - 1].m_Name, icon.m_CardIcon + icon.m_StarLevel,
                state == 1 ? Globals.Instance.LangManager.GetString(LangLocked) : "", state, stageType == 1);
        }
    }

    private void ShowStages(int stageType, int sectionID)
    {
        ClearRows();
        m_ListType = stageType == 0 ? ListType.Stages : ListType.BigStages;
        m_SectionID = sectionID;
        LangManager lm = Globals.Instance.LangManager;
        StageInfo si = MainPro.m_StageInfo;
        foreach (StageData sd in Globals.Instance.StageManager.GetSectionStages(stageType, sectionID))
        {
            // Set on every pass, so the title is the section name of the stages listed, and
            // unchanged when there are none.
            m_TitleLabel.text = sd.m_SectionName;
            int state = IsLocked(sd) ? 1 : 0;
            string str = lm.GetStringWithArgs(LangEnergy, sd.m_Energy.ToString());
            if (state == 1)
                str = lm.GetString(LangLocked);
            else if (stageType == 0 && sd.m_ID < si.currentNormalStageID)
                str += " " + lm.GetString(LangCleared);
            ItemBattle row = AddRow<ItemBattle>("GUI/Battle/ItemBattle", "stage" + sd.m_ID);
            row.SetData(sd.m_ID, sd.m_Name, str, state, stageType == 1);
            row.m_OnBattleClick = OnStageClick;
        }
    }

    private void OnStageClick(ItemBattle item)
    {
        bool bEnd;
        StageData sd = item.m_bBig ? Globals.Instance.StageManager.GetBigStageData(item.m_StageID, out bEnd)
            : Globals.Instance.StageManager.GetStageData(item.m_StageID, out bEnd);
        PlayerPropertyMain pm = MainPro;
        int lang = -1;
        // Energy is checked before big-stage times; a failing check shows a popup, stops auto
        // battle and does not open the helper list.
        if (sd != null && pm.m_energy < sd.m_Energy)
            lang = LangNoEnergy;
        else if (item.m_bBig && pm.GetBigStageLeftTimes(item.m_StageID) <= 0)
            lang = LangNoTimes;
        if (lang >= 0)
        {
            // Auto battle stops where the player could not go on by hand.
            Globals.Instance.AutoBattleManager.enableAutoBattle(false);
            Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, Globals.Instance.LangManager.GetString(lang));
            return;
        }
        Globals.Instance.DataAnalysisManager.CollectBattleType(item.m_bBig ? DataAnalysisManager.BattleType.Elite : DataAnalysisManager.BattleType.Normal);
        ShowHelpers(item.m_StageID, item.m_bBig);
    }

    private void ShowHelpers(int stageID, bool bBig)
    {
        ClearRows();
        m_ListType = ListType.Helpers;
        m_StageID = stageID;
        m_bBig = bBig;
        m_TitleLabel.text = Globals.Instance.LangManager.GetString(LangHelperTitle);
        m_NoHelperBtn.SetActiveRecursively(true);
        PlayerPropertyFriend pf = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_FriendPro;
        // Helpers are listed strangers first, then followed players, then friends.
        List<BriefPlayersInfo> helpers = new List<BriefPlayersInfo>(pf.m_Strangers.Values);
        helpers.AddRange(pf.m_ConcernList.Values);
        helpers.AddRange(pf.m_FriendList.Values);
        HashSet<int> shown = new HashSet<int>();
        foreach (BriefPlayersInfo info in helpers)
        {
            // Players on cooldown are skipped, and HashSet.Add returning false drops a player
            // already listed from an earlier group.
            if (pf.HasCoolDown(info.id) || !shown.Add(info.id))
                continue;
            ItemSelectFriend row = AddRow<ItemSelectFriend>("GUI/Battle/ItemSelectFriend", "helper" + info.id);
            row.SetData(info, stageID, bBig);
            if (m_ActID >= 0)
                row.m_OnSelectFriend = Enter;
        }
    }

    private T AddRow<T>(string path, string name) where T : Component
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        go.name = name;
        go.transform.parent = m_Grid.transform;
        // Rows stack 100 units apart by child count after parenting: the third row goes to y =
        // −200. This needs ClearRows to remove children at once.
        go.transform.localPosition = new Vector3(0, -100 * (m_Grid.transform.childCount - 1), 0);
        return go.GetComponent<T>();
    }

    private void ClearRows()
    {
        m_NoHelperBtn.SetActiveRecursively(false);
        for (int i = m_Grid.transform.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate rather than Destroy, so childCount is zero before AddRow places new
            // rows.
            DestroyImmediate(m_Grid.transform.GetChild(i).gameObject);
        }
    }
}
