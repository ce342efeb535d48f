using UnityEngine;

/// <summary>
/// Row for one helper offered before a stage. A click records the helper for auto battle and enters
/// the stage with it, unless the host set m_OnSelectFriend to do that itself.
/// </summary>
public class ItemSelectFriend : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public GameObject IconSlot;

    public int m_FriendID = 0;
    public int m_StageID;
    public bool m_bBig;

    public delegate void OnSelectFriend(int friendID);
    public OnSelectFriend m_OnSelectFriend;

    public void SetData(BriefPlayersInfo info, int stageID, bool bBig)
    {
        m_FriendID = info.id;
        m_StageID = stageID;
        m_bBig = bBig;
        NameLabel.text = info.name;
        LevelLabel.text = info.level.ToString();

        CardData cd = Globals.Instance.CardManager.GetCardData(info.leaderCardID);
        if (cd != null)
        {
            GameObject go = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel, info.leaderCardDiamond);
            if (go != null)
            {
                go.transform.parent = IconSlot.transform;
                go.transform.localPosition = new Vector3(0, 0, -1f);
            }
        }
    }

    public void OnClick()
    {
        AutoBattleManager abm = Globals.Instance.AutoBattleManager;
        abm.friendID = m_FriendID;
        abm.itemfriend = this;
        Utility.DebugLog(">>>>select helper:" + m_FriendID + " stage:" + m_StageID, this);

        if (m_OnSelectFriend != null)
        {
            m_OnSelectFriend(m_FriendID);
            return;
        }
        NetSender.Instance.SendEnterStageCmd(m_StageID, m_bBig, m_FriendID, false);
    }
}
