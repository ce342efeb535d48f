using UnityEngine;

/// <summary>
/// Shop screen (GUI/Shop/ShopUI): gold recharge and the VIP page. The goods come with the shop and
/// payment work.
/// </summary>
public class ShopUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("ShopUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void InitWithVip()
    {
        Utility.DebugLog("ShopUI.InitWithVip");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnVipShow()
    {
        Utility.DebugLog("ShopUI.OnVipShow");
    }

    public void RefreshRechargeUI()
    {
        Utility.DebugLog("ShopUI.RefreshRechargeUI");
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
