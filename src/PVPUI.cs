using UnityEngine;

/// <summary>
/// PvP screen (GUI/PVP/PVPUI): targets, the sandbox of a chosen target and the income window. The
/// fights come with the PvP work; for now the calls are logged.
/// </summary>
public class PVPUI : CommonUI
{
    private bool m_bFromPVPBattle;

    public void Init(bool isFromPVPBattle)
    {
        Utility.DebugLog("PVPUI.Init fromBattle:" + isFromPVPBattle);
        m_bFromPVPBattle = isFromPVPBattle;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void InitPvpSandbox(int cardID, int cardLvl, string name, int rank, int slot, int instID, int origin)
    {
        Utility.DebugLog("PVPUI.InitPvpSandbox card:" + cardID + " lvl:" + cardLvl + " name:" + name + " rank:" + rank
                         + " slot:" + slot + " inst:" + instID + " origin:" + origin);
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void HideGetPayWnd()
    {
        Utility.DebugLog("PVPUI.HideGetPayWnd");
    }

    public void OnCancelBattleClick()
    {
        Utility.DebugLog("PVPUI.OnCancelBattleClick");
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.EnterMainUI();
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
