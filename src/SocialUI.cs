using UnityEngine;

/// <summary>
/// Friends screen (GUI/Friend/SocialUI): the players I follow, or the list to add from. The lists
/// come with the friends work.
/// </summary>
public class SocialUI : CommonUI
{
    public enum UIType
    {
        MyConcern,
        AddConcern,
    }

    private UIType m_UIType = UIType.MyConcern;

    public void Init(UIType type)
    {
        Utility.DebugLog("SocialUI.Init " + type);
        m_UIType = type;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnMyConcernBtnClick()
    {
        Init(UIType.MyConcern);
    }

    public void OnAddConcernBtnClick()
    {
        Init(UIType.AddConcern);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
