using UnityEngine;

/// <summary>
/// Stage list screen (GUI/Panel-Battle): normal and hard stage lists, the boss view and helper
/// choice for activity stages. The lists come with the stage-battle work; for now the calls are
/// logged and the screen only offers the way back to the main page.
/// </summary>
public class BattleUI : CommonUI
{
    public void InitFubenList(bool bNewGuide)
    {
        Utility.DebugLog("BattleUI.InitFubenList newGuide:" + bNewGuide);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void InitBattleList(int sectionId)
    {
        Utility.DebugLog("BattleUI.InitBattleList section:" + sectionId);
    }

    public void InitBigBattleList(int sectionId)
    {
        Utility.DebugLog("BattleUI.InitBigBattleList section:" + sectionId);
    }

    public void RefreshBattleList()
    {
        Utility.DebugLog("BattleUI.RefreshBattleList");
    }

    public void OnBossBtnClick()
    {
        Utility.DebugLog("BattleUI.OnBossBtnClick");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void BackToBattleUIFromStage(int stageID, int stageType)
    {
        Utility.DebugLog("BattleUI.BackToBattleUIFromStage stage:" + stageID + " type:" + stageType);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnSelectFriendShowFromActive(int act, int index)
    {
        Utility.DebugLog("BattleUI.OnSelectFriendShowFromActive act:" + act + " index:" + index);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
