using UnityEngine;

/// <summary>
/// Settings screen (GUI/Settings/SettingsUI). Its rows (ItemSettings) come with a later issue.
/// </summary>
public class SettingsUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("SettingsUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
