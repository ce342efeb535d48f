using UnityEngine;

/// <summary>
/// Friend messages screen (GUI/Friend/SocialMessageUI). The message rows come with the friends work.
/// </summary>
public class SocialMessageUI : CommonUI
{
    public void Init()
    {
        Utility.DebugLog("SocialMessageUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnSocialUIShow(true);
    }
}
