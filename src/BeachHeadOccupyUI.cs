using UnityEngine;

/// <summary>
/// Occupations of the beach-head (GUI/BeachHead/BeachHeadOccupyUI): mine, or the ones I hold on
/// others. The lists come with the beach-head work.
/// </summary>
public class BeachHeadOccupyUI : CommonUI
{
    private bool m_bOccupyOthers;

    public void Init(bool occupyOthers)
    {
        Utility.DebugLog("BeachHeadOccupyUI.Init others:" + occupyOthers);
        m_bOccupyOthers = occupyOthers;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
