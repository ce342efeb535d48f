/*
 * Shows one page of the activities screen at a time and rebuilds its rows every time the page
 * changes. m_Page records the open page, so server replies and observer notices only repaint when
 * their page is still open. The sign-in and VIP pages read cached player state directly. The
 * activity pages need server data: Init stores the list and the server clock, and InitActivityItem
 * stores the open activity's items. Rows are kept in m_Rows in item order, so row i always belongs
 * to items[i].
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activities screen (GUI/Active/ActiveUI): daily sign-in, VIP gifts and timed activities, one page
/// at a time as rows (GUI/Active/ItemReward) under m_Grid. Claims go to the server; its replies
/// come back through the main player's notices (OT_ActiveUI: 0 sign-in, 1 VIP gift) or the calls
/// of NetReceiver (InitActivityItem, NormalActivityGotten, UpdateOperateTime).
/// </summary>
public class ActiveUI : CommonUI, IObserver
{
    public GameObject m_Grid;
    public UILabel m_TitleLabel;
    public UILabel m_InfoLabel;

    /// <summary>
    /// None is the page until one of the Init methods runs; Refresh and UpdateOperateTime ignore
    /// notices while it stays None.
    /// </summary>
    private enum Page { None, ContSign, VipGift, Activity, ActivityItem }

    private Page m_Page = Page.None;
    /// <summary>
    /// The last activity list from Init, kept so FindActivity can later name an opened activity and
    /// give its end time.
    /// </summary>
    private myth.NormalActivitiesProto m_Activities;
    private myth.NormalActivityItemsProto m_ActivityItems;
    /// <summary>
    /// Server clock in milliseconds, as TimeLeft's division by 60000 shows. Init sets it first and
    /// UpdateOperateTime moves it on.
    /// </summary>
    private long m_OperateTime;
    private List<ItemReward> m_Rows = new List<ItemReward>();

    void Start()
    {
        // Registration lets the main player's notices reach Refresh; OnDestroy removes it again.
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
    }

    void OnDestroy()
    {
        // Every link is null-checked because Globals or PlayerManager may already be gone when the
        // screen is destroyed.
        Actor player = Globals.Instance != null && Globals.Instance.PlayerManager != null ? Globals.Instance.PlayerManager.GetMainPlayer() : null;
        if (player != null)
        {
            player.Unregister(this);
        }
    }

    public void Init(myth.NormalActivitiesProto info)
    {
        Utility.DebugLog("ActiveUI.Init " + (info != null));
        // Buttons are unlocked even when info is null, so a failed reply cannot leave the UI
        // stuck.
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        if (info == null)
        {
            return;
        }
        m_Activities = info;
        // The remaining times are measured against the server's clock, not the device's.
        m_OperateTime = info.serverTime;
        ShowActivities();
    }

    public void InitContSign()
    {
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        m_Page = Page.ContSign;
        LangManager lang = Globals.Instance.LangManager;
        // m_ConsecutiveFlag holds one bit per day claimed and m_ConsecutiveDays the current
        // streak; both are read again on every rebuild.
        ContSignInfo sign = MainPro().m_ContSign;
        List<ContSignData> days = Globals.Instance.ActiveManager.m_ContSignData;
        m_TitleLabel.text = lang.GetString(471);
        m_InfoLabel.text = lang.GetStringWithArgs(453, sign.m_ConsecutiveDays.ToString());
        ClearRows();
        for (int i = 0; i < days.Count; i++)
        {
            ContSignData d = days[i];
            string desc = ItemReward.RewardText(d.m_rewardSilver, d.m_rewardGold, d.m_rewardEnergy, d.m_rewardExp, ItemReward.ParseCards(d.m_rewardCard));
            ItemReward row = AddRow("sign" + i, i, lang.GetStringWithArgs(450, d.days), desc);
            // The state test runs in order: claimed, then reached, then not yet. With a streak of
            // 3 and flag 0b001, row 0 is already claimed, rows 1 and 2 can be claimed, and rows 3
            // and up cannot yet.
            if ((sign.m_ConsecutiveFlag & (1 << i)) != 0)
            {
                row.SetState(lang.GetString(452), false);
            }
            else if (i < sign.m_ConsecutiveDays)
            {
                row.SetState(lang.GetString(451), true);
            }
            else
            {
                row.SetState(lang.GetString(466), false);
            }
            // The row was given index i through AddRow/SetData; the handler sends whatever int it
            // is called with as the sign-in slot.
            row.m_OnItemClick = delegate(int index) { NetSender.Instance.SendContSignReceiveCmd(index); };
        }
    }

    public void InitVipGift()
    {
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        m_Page = Page.VipGift;
        LangManager lang = Globals.Instance.LangManager;
        PlayerPropertyMain main = MainPro();
        List<VipGiftData> gifts = Globals.Instance.ActiveManager.m_VipGiftData;
        m_TitleLabel.text = lang.GetString(472);
        m_InfoLabel.text = lang.GetStringWithArgs(456, main.m_VipInfo.level.ToString());
        ClearRows();
        for (int i = 0; i < gifts.Count; i++)
        {
            VipGiftData g = gifts[i];
            string desc = ItemReward.RewardText(g.m_RewardSilver, g.m_RewardGold, g.m_rewardEnergy, g.m_RewardExp, g.m_rewardCard);
            ItemReward row = AddRow("vipGift" + i, i, lang.GetStringWithArgs(454, i.ToString()), desc);
            // Bit i of m_vipGift marks the gift of VIP level i as taken.
            if ((main.m_vipGift & (1 << i)) != 0)
            {
                row.SetState(lang.GetString(452), false);
            }
            else if (i <= main.m_VipInfo.level)
            {
                row.SetState(lang.GetString(451), true);
            }
            else
            {
                row.SetState(lang.GetStringWithArgs(455, i.ToString()), false);
            }
            // The handler sends the int it receives as the VIP level of the gift.
            row.m_OnItemClick = delegate(int index) { NetSender.Instance.SendVipGiftReceiveCmd(index); };
        }
    }

    public void InitActivityItem(myth.NormalActivityItemsProto info)
    {
        Utility.DebugLog("ActiveUI.InitActivityItem " + (info != null));
        if (info == null)
        {
            return;
        }
        m_ActivityItems = info;
        m_Page = Page.ActivityItem;
        LangManager lang = Globals.Instance.LangManager;
        // FindActivity returns null when Init has not stored a list or the id is missing; the
        // title and time then stay empty.
        myth.NormalActivityProto act = FindActivity(info.activityId);
        m_TitleLabel.text = act != null ? act.name : "";
        m_InfoLabel.text = act != null ? TimeLeft(act) : "";
        ClearRows();
        // Rows are added in item order with index i, so OnActivityItemClick and
        // NormalActivityGotten can map a row index straight to items[i].
        for (int i = 0; i < info.items.Count; i++)
        {
            myth.NormalActivityItemProto item = info.items[i];
            ItemReward row = AddRow("actItem" + item.id, i, item.name, item.desc);
            ShowItemState(row, item);
            row.m_OnItemClick = OnActivityItemClick;
        }
    }

    /// <summary>
    /// Marks the claimed item as taken in the stored data, even when another page is open, so
    /// reopening this page shows it right.
    /// </summary>
    public void NormalActivityGotten(int id, int value)
    {
        Utility.DebugLog("ActiveUI.NormalActivityGotten id:" + id + " value:" + value);
        // Replies for any activity other than the stored one are dropped.
        if (m_ActivityItems == null || m_ActivityItems.activityId != id)
        {
            return;
        }
        for (int i = 0; i < m_ActivityItems.items.Count; i++)
        {
            myth.NormalActivityItemProto item = m_ActivityItems.items[i];
            if (item.id == value)
            {
                item.state = 1;
                // Only the row is repainted; the guard keeps m_Rows[i] in range if the rows were
                // rebuilt for another page.
                if (m_Page == Page.ActivityItem && i < m_Rows.Count)
                {
                    ShowItemState(m_Rows[i], item);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the remaining times only; no rows are rebuilt on the item page.
    /// </summary>
    public void UpdateOperateTime(long time)
    {
        m_OperateTime = time;
        if (m_Page == Page.Activity)
        {
            ShowActivities();
        }
        else if (m_Page == Page.ActivityItem && m_ActivityItems != null)
        {
            myth.NormalActivityProto act = FindActivity(m_ActivityItems.activityId);
            m_InfoLabel.text = act != null ? TimeLeft(act) : "";
        }
    }

    public void OnSignBtnClick()
    {
        InitContSign();
    }

    public void OnVipGiftBtnClick()
    {
        InitVipGift();
    }

    public void OnActivityBtnClick()
    {
        // Only a request is sent here; the page opens when the reply reaches Init.
        NetSender.Instance.SendNormalActGetCmd();
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }

    #region IObserver
    /// <summary>
    /// The new modifier hides object.GetType; the observer kind is reported through this method
    /// instead.
    /// </summary>
    public new ObserverType GetType()
    {
        return ObserverType.OT_ActiveUI;
    }

    /// <summary>
    /// Event 0 is sign-in and 1 is VIP gift; a notice for a page that is not open is ignored.
    /// </summary>
    public void Refresh(IObservable obs, int refreshEvent)
    {
        if (refreshEvent == 0 && m_Page == Page.ContSign)
        {
            InitContSign();
        }
        else if (refreshEvent == 1 && m_Page == Page.VipGift)
        {
            InitVipGift();
        }
    }
    #endregion

    private void ShowActivities()
    {
        m_Page = Page.Activity;
        LangManager lang = Globals.Instance.LangManager;
        m_TitleLabel.text = lang.GetString(473);
        // The empty-list text shows only when there are no activities; otherwise the label is
        // cleared.
        m_InfoLabel.text = m_Activities.activities.Count == 0 ? lang.GetString(474) : "";
        ClearRows();
        for (int i = 0; i < m_Activities.activities.Count; i++)
        {
            myth.NormalActivityProto act = m_Activities.activities[i];
            // Here the row index is the activity id, not the position, so the click handler sends
            // the id to fetch that activity's items.
            ItemReward row = AddRow("act" + act.id, act.id, act.name, act.desc + " " + TimeLeft(act));
            row.SetState(lang.GetString(459), true);
            row.m_OnItemClick = delegate(int id) { NetSender.Instance.SendNormalActGetItemCmd(id); };
        }
    }

    private void OnActivityItemClick(int index)
    {
        // index is a position in items, as InitActivityItem sets it.
        myth.NormalActivityItemProto item = m_ActivityItems.items[index];
        // Type 1 items are stages and enter with friend id 0. All other types claim a reward.
        if (item.type == 1)
        {
            NetSender.Instance.SendNormalActEnterStageCmd(m_ActivityItems.activityId, item.id, 0, false);
        }
        else
        {
            NetSender.Instance.SendNormalActGetRewardCmd(m_ActivityItems.activityId, item.id);
        }
    }

    private void ShowItemState(ItemReward row, myth.NormalActivityItemProto item)
    {
        LangManager lang = Globals.Instance.LangManager;
        // state 1 means taken and disables the row. Otherwise the row stays clickable, with text
        // 458 for stages and 451 for rewards.
        if (item.state == 1)
        {
            row.SetState(lang.GetString(452), false);
        }
        else
        {
            row.SetState(lang.GetString(item.type == 1 ? 458 : 451), true);
        }
    }

    private string TimeLeft(myth.NormalActivityProto act)
    {
        // A negative remainder is clamped to 0. Example: endTime − now = 5,400,000 ms gives 90
        // minutes, shown as "1" and "30".
        long minutes = System.Math.Max(0, act.endTime - m_OperateTime) / 60000;
        return Globals.Instance.LangManager.GetStringWithArgs(457, (minutes / 60).ToString(), (minutes % 60).ToString());
    }

    private myth.NormalActivityProto FindActivity(int id)
    {
        return m_Activities != null ? m_Activities.activities.Find(a => a.id == id) : null;
    }

    private ItemReward AddRow(string name, int index, string title, string desc)
    {
        // The prefab is loaded and instantiated for each row.
        GameObject go = Instantiate(Resources.Load("GUI/Active/ItemReward")) as GameObject;
        go.name = name;
        go.transform.parent = m_Grid.transform;
        // Changing the parent keeps the world scale, so the local scale is set back to one for the
        // grid.
        go.transform.localScale = Vector3.one;
        ItemReward row = go.GetComponent<ItemReward>();
        row.SetData(index, title, desc, "", false);
        m_Rows.Add(row);
        UIGrid grid = m_Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            // Asks UIGrid to lay out the new children again; a grid without UIGrid is left as
            // placed.
            grid.repositionNow = true;
        }
        return row;
    }

    private void ClearRows()
    {
        foreach (ItemReward row in m_Rows)
        {
            // Destroy only takes effect at the end of the frame, so the row is hidden first to
            // keep it from showing during the rebuild.
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        m_Rows.Clear();
    }

    private static PlayerPropertyMain MainPro()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
    }
}
