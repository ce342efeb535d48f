using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend messages screen (GUI/Friend/SocialMessageUI): the notes of players who followed me (follow
/// back or dismiss), then the players the server suggested and I do not follow yet (follow). Rows are
/// ItemSocialMessage; a row's index below the note count names its note.
/// </summary>
public class SocialMessageUI : CommonUI
{
    public GameObject m_ScrollList;
    public GameObject ItemMessagePrefab;
    public UILabel m_EmptyLabel;

    public void Init()
    {
        Utility.DebugLog("SocialMessageUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        ShowList();
    }

    void ShowList()
    {
        PlayerPropertyFriend friendPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_FriendPro;
        LangManager lang = Globals.Instance.LangManager;
        for (int i = 0; i < m_ScrollList.transform.childCount; i++)
        {
            Destroy(m_ScrollList.transform.GetChild(i).gameObject);
        }

        int row = 0;
        for (int i = 0; i < friendPro.m_MsgList.Count; i++)
        {
            myth.NoteProto note = friendPro.m_MsgList[i];
            AddRow(row++, note.name, lang.GetStringWithArgs(604, new string[] { note.name }), note.playerId, i, note.leaderCardId, note.leaderCardLevel);
        }
        foreach (BriefPlayersInfo info in friendPro.m_Strangers.Values)
        {
            if (!friendPro.IsConcern(info.id) && !friendPro.IsFriend(info.id) && !friendPro.m_MsgList.Exists(note => note.playerId == info.id))
            {
                AddRow(row++, info.name, lang.GetStringWithArgs(605, new string[] { info.level.ToString() }), info.id, friendPro.m_MsgList.Count + row, info.leaderCardID, info.leaderCardLevel);
            }
        }
        m_EmptyLabel.text = row == 0 ? lang.GetString(606) : string.Empty;
    }

    void AddRow(int row, string name, string desc, int id, int index, int leaderCardID, int leaderCardLevel)
    {
        GameObject go = Instantiate(ItemMessagePrefab) as GameObject;
        go.name = name;
        go.transform.parent = m_ScrollList.transform;
        go.transform.localPosition = new Vector3(0, -row * 135, 0);
        go.transform.localScale = Vector3.one;
        ItemSocialMessage item = go.GetComponent<ItemSocialMessage>();
        item.SetData(name, desc, id, index, leaderCardID, leaderCardLevel);
        item.m_SocialMessageUpdate = OnRowDone;
    }

    // A note answered (followed back or dismissed) leaves the list and the server; a followed
    // suggestion leaves once the follow reply is in.
    void OnRowDone(int index)
    {
        PlayerPropertyFriend friendPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_FriendPro;
        if (index < friendPro.m_MsgList.Count)
        {
            NetSender.Instance.SentConcernNoteCmd(friendPro.m_MsgList[index].playerId);
            friendPro.RemoveMessage(index);
        }
        StartCoroutine(DoShowAfterReply());
    }

    IEnumerator DoShowAfterReply()
    {
        while (Globals.Instance.IsWaitingReply())
        {
            yield return 0;
        }
        ShowList();
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnSocialUIShow(true);
    }
}
