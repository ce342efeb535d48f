using UnityEngine;

/// <summary>
/// Help screen (GUI/Help/HelpUI). The help rows come with a later issue.
/// </summary>
public class HelpUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("HelpUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
