using System.Collections.Generic;
using myth;

/// <summary>
/// Chat history: the world channel (channelType 0) and private talks (channelType 2) by the id of
/// the other player, plus the unread private messages not sent by the player himself.
/// </summary>
public class TalkMsgManager
{
	public const int MaxMsgNum = 50;

	public List<S2CTalkProto> worldTalkMsgList = new List<S2CTalkProto>();
	private Dictionary<int, List<S2CTalkProto>> m_PrivateMsgLists = new Dictionary<int, List<S2CTalkProto>>();

	private int m_UnreadNum = 0;
	private int m_UnreadID = -1;
	private string m_UnreadName = string.Empty;

	public List<S2CTalkProto> getPrivateMsgListWithId(int id)
	{
		List<S2CTalkProto> list;
		if (!m_PrivateMsgLists.TryGetValue(id, out list))
		{
			list = new List<S2CTalkProto>();
			m_PrivateMsgLists.Add(id, list);
		}
		return list;
	}

	public void addTalkMsg(S2CTalkProto proto)
	{
		if (proto.channelType == 0)
		{
			AddToList(worldTalkMsgList, proto);
		}
		else if (proto.channelType == 2)
		{
			int myId = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_id;
			bool bFromMe = proto.sendPlayerId == myId;
			int otherId = bFromMe ? proto.recvPlayerId : proto.sendPlayerId;
			AddToList(getPrivateMsgListWithId(otherId), proto);
			if (!bFromMe)
			{
				m_UnreadNum++;
				m_UnreadID = proto.sendPlayerId;
				m_UnreadName = proto.sendPlayerName;
			}
		}
		else
		{
			Utility.DebugLog("TalkMsgManager: channel " + proto.channelType + " not kept: " + proto.msg);
		}
	}

	public void ClearUnreadNum()
	{
		m_UnreadNum = 0;
		m_UnreadID = -1;
		m_UnreadName = string.Empty;
	}

	public int getUnreadNum()
	{
		return m_UnreadNum;
	}

	/// <summary>
	/// The sender of the last unread private message, -1 when none.
	/// </summary>
	public int getUnreadID()
	{
		return m_UnreadID;
	}

	public string getUnreadName()
	{
		return m_UnreadName;
	}

	private void AddToList(List<S2CTalkProto> list, S2CTalkProto proto)
	{
		list.Add(proto);
		if (list.Count > MaxMsgNum)
		{
			list.RemoveAt(0);
		}
	}
}
