using UnityEngine;

/// <summary>
/// Card collection screen (GUI/AllCardHeadUI). The collection list comes with the card work.
/// </summary>
public class AllCardHeadUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("AllCardHeadUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
