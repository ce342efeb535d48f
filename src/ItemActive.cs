using UnityEngine;

/// <summary>
/// A mail row of MailUI: title, unread and reward marks; a click reports the mail id.
/// </summary>
public class ItemActive : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public GameObject m_NewFlag;
    public GameObject m_RewardFlag;

    public delegate void OnItemMailClick(long mailID);
    public OnItemMailClick m_OnItemMailClick;

    private long m_MailID;

    //<<<<<<<<status 0 未读, 1 已读, 2 已领取
    public void SetMailData(MailBriefInfo info)
    {
        m_MailID = info.m_mailID;
        m_TitleLabel.text = info.m_title;
        m_NewFlag.SetActiveRecursively(info.m_status == 0);
        m_RewardFlag.SetActiveRecursively(info.m_hasReward && info.m_status != 2);
    }

    void OnClick()
    {
        if (m_OnItemMailClick != null)
        {
            m_OnItemMailClick(m_MailID);
        }
    }
}
