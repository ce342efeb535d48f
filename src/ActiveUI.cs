using UnityEngine;

/// <summary>
/// Activities screen (GUI/Active/ActiveUI): daily sign-in, VIP gifts and timed activities. The
/// pages come with the activities work; for now the calls are logged.
/// </summary>
public class ActiveUI : CommonUI
{
    private myth.NormalActivitiesProto m_Activities;
    private myth.NormalActivityItemsProto m_ActivityItems;
    private long m_OperateTime;

    public void Init(myth.NormalActivitiesProto info)
    {
        Utility.DebugLog("ActiveUI.Init " + (info != null));
        m_Activities = info;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void InitContSign()
    {
        Utility.DebugLog("ActiveUI.InitContSign");
    }

    public void InitVipGift()
    {
        Utility.DebugLog("ActiveUI.InitVipGift");
    }

    public void InitActivityItem(myth.NormalActivityItemsProto info)
    {
        Utility.DebugLog("ActiveUI.InitActivityItem " + (info != null));
        m_ActivityItems = info;
    }

    public void NormalActivityGotten(int id, int value)
    {
        Utility.DebugLog("ActiveUI.NormalActivityGotten id:" + id + " value:" + value);
    }

    public void UpdateOperateTime(long time)
    {
        m_OperateTime = time;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
