using UnityEngine;

/// <summary>
/// Beach-head targets to conquer (GUI/BeachHead/BeachHeadConquersUI). The target rows come with
/// the beach-head work.
/// </summary>
public class BeachHeadConquersUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("BeachHeadConquersUI.Init");
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
