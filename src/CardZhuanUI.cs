using UnityEngine;

/// <summary>
/// Card transform screen (GUI/CardLevelup/CardZhuanUI). The transform comes with the card work.
/// </summary>
public class CardZhuanUI : CommonUI
{
    private int m_InstID = -1;

    public void Init(int instID)
    {
        Utility.DebugLog("CardZhuanUI.Init inst:" + instID);
        m_InstID = instID;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
