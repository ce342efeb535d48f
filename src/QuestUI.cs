using UnityEngine;

/// <summary>
/// Quest screen (GUI/Quest/QuestUI). The quest rows come with the activities work.
/// </summary>
public class QuestUI : CommonUI
{
    public void Init(bool bNewGuide)
    {
        Utility.DebugLog("QuestUI.Init newGuide:" + bNewGuide);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
