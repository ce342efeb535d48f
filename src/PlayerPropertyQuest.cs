/*
 * Maps each quest id to whether it is finished; a full server list replaces the map, further lists
 * extend it, and single-quest messages mark an id finished or remove it. Adding a list throws on
 * an id already present, because it uses Dictionary.Add.
 */
using UnityEngine;
using System.Collections.Generic;
using myth;

public class PlayerPropertyQuest : MonoBehaviour
{
	//<<<<<<<<所有功能关卡信息
	public Dictionary<int, bool> m_QuestList = new Dictionary<int, bool>();
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	#region 界面调用
	
	public bool HasQuestFinish()
	{
		bool hasfinish = false;
		// No early exit: the result is true if any value is true, and false for an empty map.
		foreach(KeyValuePair<int, bool> pair in m_QuestList)
		{
			if(pair.Value)
			{
				hasfinish = true;
			}
		}
		return hasfinish;
    }
    #endregion 

    #region 消息返回

    public void InitQuest(QuestsProto proto)
    {
        m_QuestList.Clear();
        for (int i = 0, imax = proto.quests.Count; i < imax; i++)
        {
            m_QuestList.Add(proto.quests[i].questId, proto.quests[i].finished);
        }
    }
    public void QuestFinished(int questid)
    {
        // Unknown ids are ignored, so a finish message does not create an entry.
        if (m_QuestList.ContainsKey(questid))
        {
            m_QuestList[questid] = true;
        }
    }

    public void QuestSubmit(int questid)
    {
        if (m_QuestList.ContainsKey(questid))
        {
            m_QuestList.Remove(questid);
        }
    }

    public void AddQuestList(QuestsProto proto)
    {
        for (int i = 0, imax = proto.quests.Count; i < imax; i++)
        {
            m_QuestList.Add(proto.quests[i].questId, proto.quests[i].finished);
        }
    }
    #endregion
}
