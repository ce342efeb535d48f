/*
 * Holds the mail totals and a list of brief mail entries, which InitData rebuilds from the server
 * list in reverse order. The read and gotten handlers set status 1 and 2, and they and removal
 * search the list linearly by mail id and stop at the first match.
 */
using UnityEngine;
using System.Collections.Generic;
using myth;

//总条数，未读信件数量
public class MailNumInfo
{
	public int m_totalNum;
	
	public int m_unreadNum;
}

//邮件简略信息
public class MailBriefInfo
{
	public long m_mailID;
	
	public string m_title;
	
	public int m_status;
	
	public bool m_hasReward;
	
	public void SetInfo(myth.MailBriefProto info)
	{
		m_mailID = info.mailId;
		m_title = info.title;
		m_status = info.status;
		m_hasReward = info.hasReward;
	}
}

public class PlayerPropertyMail : MonoBehaviour
{	
	//<<<<<<<<邮件数量信息
	public MailNumInfo m_MailNumInfo = new MailNumInfo();
	
	//<<<<<<<<邮件简略信息集合
    public List<MailBriefInfo> m_MailList = new List<MailBriefInfo>();
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	public void SetMailNumInfo(myth.MailNumProto info)
	{
		m_MailNumInfo.m_totalNum = info.totalNum;
		m_MailNumInfo.m_unreadNum = info.unreadNum;
	}

	public void InitData(myth.MailListProto info)
	{
		m_MailList.Clear();
		
		if(info == null)
		{
			return;
		}
		
		int count = info.mailBriefs.Count;
		for (int i = 0; i < count; i++)
		{
			MailBriefInfo data = new MailBriefInfo();
			data.SetInfo(info.mailBriefs[i]);
			m_MailList.Add(data);
		}
		// Reversing makes the last mail in the proto the first entry in m_MailList.
		m_MailList.Reverse();
	}

	//收取邮件
	public void MailGotten(myth.LongValueProto info)
	{
		foreach(MailBriefInfo mail in m_MailList)
		{
			if(mail.m_mailID == info.value)
			{
				mail.m_status = 2;
				break;
			}
		}
	}
	
	//阅读邮件
	public void MailRead(long mailID)
    {
		foreach(MailBriefInfo mail in m_MailList)
		{
			if(mail.m_mailID == mailID)
			{
				mail.m_status = 1;
				break;
			}
		}
	}
	
	//删除邮件
	public void MailRemove(long mailID)
    {
		foreach(MailBriefInfo mail in m_MailList)
		{
			if(mail.m_mailID == mailID)
			{
				// break follows the removal at once, because going on enumerating a changed list
				// throws InvalidOperationException.
				m_MailList.Remove(mail);
				break;
			}
		}
	}
}
