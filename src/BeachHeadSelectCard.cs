using UnityEngine;

/// <summary>
/// Choice of the cards to deploy in a beach-head building (GUI/BeachHead/BeachHeadSelectCard).
/// The choosing comes with the beach-head work.
/// </summary>
public class BeachHeadSelectCard : CommonUI
{
    private BeachHeadBuildUI.BuildType m_BuildType = BeachHeadBuildUI.BuildType.BT_Training;
    private int m_Page = 0;

    public void Init(BeachHeadBuildUI.BuildType type, int page)
    {
        Utility.DebugLog("BeachHeadSelectCard.Init " + type + " page:" + page);
        m_BuildType = type;
        m_Page = page;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(m_BuildType);
    }
}
