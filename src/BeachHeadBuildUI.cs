using UnityEngine;

/// <summary>
/// One beach-head building (GUI/BeachHead/BeachHeadBuildUI) and the cards deployed in it. The
/// buildings' buffs and deployments come with the beach-head work.
/// </summary>
public class BeachHeadBuildUI : CommonUI
{
    public enum BuildType
    {
        BT_Training,
        BT_Barrack,
        BT_Ordnance,
        BT_Council,
    }

    private BuildType m_BuildType = BuildType.BT_Training;

    // Bonus a building adds to every card's stats (UIMainPage adds it to the power factors).
    // Buildings give no bonus until the beach-head work fills them.
    public static float GetBaseBuffValue(BuildType type)
    {
        return 0f;
    }

    public void InitData(BuildType type)
    {
        Utility.DebugLog("BeachHeadBuildUI.InitData " + type);
        m_BuildType = type;
    }

    public void OnSelectCardClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadSelectCardUIShow(m_BuildType);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
