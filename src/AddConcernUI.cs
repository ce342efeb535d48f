using UnityEngine;

/// <summary>
/// Offer to follow the helper of the last battle (GUI/Friend/AddConcernUI). GUIListener waits until
/// m_OnAddConcernUIShow reports false: confirm follows the player first, cancel just reports.
/// </summary>
public class AddConcernUI : CommonUI
{
    public delegate void OnAddConcernUIShow(bool bShow);

    [HideInInspector]
    public OnAddConcernUIShow m_OnAddConcernUIShow;

    private BriefPlayersInfo m_PlayerInfo;

    public void Init(BriefPlayersInfo info)
    {
        Utility.DebugLog("AddConcernUI.Init " + (info != null ? info.name : "null"));
        m_PlayerInfo = info;
    }

    public void OnConfirmClick()
    {
        if (m_PlayerInfo != null)
        {
            NetSender.Instance.SendAddConcernCmd(m_PlayerInfo.id);
        }
        Report();
    }

    public void OnCancelClick()
    {
        Report();
    }

    private void Report()
    {
        if (m_OnAddConcernUIShow != null)
        {
            m_OnAddConcernUIShow(false);
        }
    }
}
