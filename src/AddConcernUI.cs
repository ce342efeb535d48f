/*
 * Holds the battle helper given to Init and answers the waiting GUIListener through the delegate.
 * Confirm sends the follow request and an analytics record before it reports, and cancel only
 * reports.
 */
using UnityEngine;

/// <summary>
/// Offer to follow the helper of the last battle (GUI/Friend/AddConcernUI): the helper's name, level
/// and leader card. GUIListener waits until m_OnAddConcernUIShow reports false: confirm follows the
/// player first, cancel just reports.
/// </summary>
public class AddConcernUI : CommonUI
{
    public delegate void OnAddConcernUIShow(bool bShow);

    [HideInInspector]
    public OnAddConcernUIShow m_OnAddConcernUIShow;

    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public GameObject m_IconSlot;

    /// <summary>
    /// Stays null after Init(null). Confirm then sends nothing and only reports.
    /// </summary>
    private BriefPlayersInfo m_PlayerInfo;

    public void Init(BriefPlayersInfo info)
    {
        Utility.DebugLog("AddConcernUI.Init " + (info != null ? info.name : "null"));
        m_PlayerInfo = info;
        if (info == null)
        {
            return;
        }
        m_NameLabel.text = info.name;
        m_LevelLabel.text = Globals.Instance.LangManager.GetString(294) + info.level;
        // The icon shows only when the leader card template exists and IconManager returns an
        // object; otherwise the slot stays empty.
        CardData cd = Globals.Instance.CardManager.GetCardData(info.leaderCardID);
        if (cd != null)
        {
            GameObject go = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel, info.leaderCardDiamond);
            if (go != null)
            {
                go.transform.parent = m_IconSlot.transform;
                // The icon is centred in m_IconSlot, which is its new parent.
                go.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void OnConfirmClick()
    {
        if (m_PlayerInfo != null)
        {
            NetSender.Instance.SendAddConcernCmd(m_PlayerInfo.id);
            Globals.Instance.DataAnalysisManager.CollectInviteFriendAfterBattle(m_PlayerInfo.id);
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
            // The delegate is not cleared, so every further click reports false again.
            m_OnAddConcernUIShow(false);
        }
    }
}
