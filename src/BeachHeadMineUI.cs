using UnityEngine;

/// <summary>
/// Beach-head mine (GUI/BeachHead/BeachHeadMineUI). Income comes with the beach-head work.
/// </summary>
public class BeachHeadMineUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("BeachHeadMineUI.Init");
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
