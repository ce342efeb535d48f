/*
 * Keeps three dictionaries of player summaries keyed by player id (strangers, concerns and
 * friends), a list of received notes, and a map from friend id to cooldown end time. Server
 * messages rebuild or patch these collections and move an entry between the concern and friend
 * lists when its isFriend status changes. Each frame Update drops cooldowns whose end time the
 * main property's clock has reached, so HasCoolDown reports only running ones. Start caches that
 * main property, and Update needs it once any cooldown is present.
 */
using UnityEngine;
using System.Collections.Generic;

public class BriefPlayersInfo
{
    // <<<<<<<<Brief Player
    public int id;

    public string name;

    public int level;

    public int leaderCardID;

    public int leaderCardLevel;

    public int leaderCardDiamond;

    public bool isFriend;

    public long cooldown;

    public bool inGame;

    /// <summary>
    /// Copies the proto field by field; inGame is assigned only when the proto reports true, so
    /// otherwise it keeps its earlier value, which is false on a new object.
    /// </summary>
    public void SetData(myth.BriefPlayerProto proto)
    {
        id = proto.id;
        name = proto.name;
        level = proto.level;
        leaderCardID = proto.leaderCardId;
        leaderCardLevel = proto.leaderCardLevel;
        leaderCardDiamond = proto.leaderCardDiamond;
        isFriend = proto.isFriend;
        cooldown = proto.cooldown;
        if (proto.inGame)
        {
            inGame = proto.inGame;
        }
    }
}

public class PlayerPropertyFriend : MonoBehaviour {
    
    private PlayerPropertyMain m_PlayerMain;

    // 陌生人
    public Dictionary<int,BriefPlayersInfo> m_Strangers = new Dictionary<int, BriefPlayersInfo>();

    public Dictionary<int, BriefPlayersInfo> m_ConcernList = new Dictionary<int, BriefPlayersInfo>();

    public Dictionary<int, BriefPlayersInfo> m_FriendList = new Dictionary<int, BriefPlayersInfo>();

    public List<myth.NoteProto> m_MsgList = new List<myth.NoteProto>();

    /// <summary>
    /// Values are end times compared directly with PlayerPropertyMain.CurTimeMillisecond; an entry
    /// is removed once that clock reaches its value.
    /// </summary>
    public Dictionary<int, long> friendCooldownList = new Dictionary<int, long>();
	void Start () 
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        m_PlayerMain = player.m_property.m_mainPro;
	}

    void Update()
    {
        #region 好友cooldown
        if (friendCooldownList.Count > 0)
        {
            // Expired ids are collected in a separate dictionary first, because removing from
            // friendCooldownList while enumerating it throws InvalidOperationException.
            Dictionary<int, long> cooldownList = new Dictionary<int, long>();
            foreach (KeyValuePair<int, long> cooldown in friendCooldownList)
            {
                if (m_PlayerMain.CurTimeMillisecond >= cooldown.Value)
                {
                    cooldownList.Add(cooldown.Key, cooldown.Value);
                }
            }

            foreach (KeyValuePair<int, long> cooldown in cooldownList)
            {
                friendCooldownList.Remove(cooldown.Key);
            }
            cooldownList.Clear();
        }
        #endregion
    }

    #region  接口

    public bool IsConcern(int id)
    {
        if (m_ConcernList.ContainsKey(id))
            return true;
        return false;
    }

    public bool IsFriend(int id)
    {
        if (m_FriendList.ContainsKey(id))
            return true;
        return false;
    }
    public bool HasCoolDown(int id)
    {
        if(friendCooldownList.ContainsKey(id))
            return true;
        return false;
    }

    #endregion

    #region 消息返回and共有接口

    /// <summary>
    /// Searches only the stranger list, so it returns null for a friend or concern id that is not
    /// also a stranger.
    /// </summary>
    public BriefPlayersInfo GetPlayerInfo(int id)
    {
        if (m_Strangers.ContainsKey(id))
            return m_Strangers[id];
        return null;
    }


    //设置陌生人的
    public void InitStrangers(myth.BriefPlayersProto proto)
    {
        // The list is cleared before the null check, so a null proto leaves it empty; the entries
        // are read from the proto's concerns field.
        m_Strangers.Clear();
        if (proto == null)
            return;

        for (int i = 0, imax = proto.concerns.Count; i < imax; ++i)
        {
            BriefPlayersInfo data = new BriefPlayersInfo();
            data.SetData(proto.concerns[i]);
            m_Strangers.Add(data.id, data);
        }
    }

    //初始化 好友 和 关注信息
    public void InitRelation(myth.BriefPlayersProto proto)
    {
        // Entries are split by isFriend, and a positive cooldown is recorded only for friends.
        // friendCooldownList itself is not cleared, so cooldowns already stored for other ids
        // remain.
        m_FriendList.Clear();
        m_ConcernList.Clear();

        if (proto == null)
            return;

        for (int i = 0, imax = proto.concerns.Count; i < imax; ++i)
        {
            BriefPlayersInfo data = new BriefPlayersInfo();
            data.SetData(proto.concerns[i]);
            if (data.isFriend)
            {
                m_FriendList.Add(data.id, data);
                // 好友邀请cd
                if (data.cooldown > 0)
                {
                    friendCooldownList[data.id] = data.cooldown;
                }
            }
            else
            {
                m_ConcernList.Add(data.id, data);
            }
        }
    }
    //添加信任
    public void AddConcern(myth.BriefPlayersProto proto)
    {
        // Uses Dictionary.Add, so an id already in the target list throws ArgumentException. Each
        // added player is also reported under three analytics types through both CollectData and
        // the dedicated collector methods.
        if (proto == null)
            return;

        for (int i = 0, imax = proto.concerns.Count; i < imax; ++i)
        {
            BriefPlayersInfo data = new BriefPlayersInfo();
            data.SetData(proto.concerns[i]);
            if (data.isFriend)
            {
                m_FriendList.Add(data.id, data);
            }
            else
            {
                m_ConcernList.Add(data.id, data);
            }

            //数据收集
            string[] info = new string[1];
            info[0] = data.id.ToString();
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.InviteFriendAfterBattle, info);
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.InviteFriendByID, info);
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.InviteFriendByList, info);
            Globals.Instance.DataAnalysisManager.CollectData_InviteFriendAfterBattle(info[0]);
            Globals.Instance.DataAnalysisManager.CollectData_InviteFriendByID(info[0]);
            Globals.Instance.DataAnalysisManager.CollectData_InviteFriendByList(info[0]);
        }
    }
    //移除信任
    public void RemoveConcern(int id)
    {
        if (m_ConcernList.ContainsKey(id))
        {
            m_ConcernList.Remove(id);
        }
        if (m_FriendList.ContainsKey(id))
        {
            m_FriendList.Remove(id);
        }
    }
    //升级为好友
    public void BecomeFriend(myth.BriefPlayerProto info)
    {
        // The entry is taken out of the concern list before a new summary is added to friends; Add
        // throws if the id is already a friend.
        if (m_ConcernList.ContainsKey(info.id))
        {
            m_ConcernList.Remove(info.id);
        }
        BriefPlayersInfo p = new BriefPlayersInfo();
        p.SetData(info);
        m_FriendList.Add(info.id, p);
    }

    public void FriendOnLine(int id)
    {
        if(m_FriendList.ContainsKey(id))
            m_FriendList[id].inGame = true;
    }
    public void FriendOffLine(int id)
    {
        if (m_FriendList.ContainsKey(id))
            m_FriendList[id].inGame = false;
    }

    //升级为关心  
    public void BecomeConcern(int id)
    {
        // Moves the same object into the concern list and sets its isFriend to false; Add throws
        // if the id is already in the concern list.
        if (m_FriendList.ContainsKey(id))
        {
            m_ConcernList.Add(id, m_FriendList[id]);
            m_ConcernList[id].isFriend = false;
            m_FriendList.Remove(id);
        }
    }

    // 好友变更卡牌
    public void FriendLeaderCardChange(myth.FriendLeaderCardChangeProto info)
    {
        if (m_FriendList.ContainsKey(info.friendId))
        {
            BriefPlayersInfo friendinfo = m_FriendList[info.friendId];
            friendinfo.leaderCardID = info.leaderCardId;
            friendinfo.leaderCardLevel = info.leaderCardLevel;
        }
    }

    public void FriendLevelChange(int id, int level)
    {
        if (m_FriendList.ContainsKey(id))
        {
            BriefPlayersInfo friendinfo = m_FriendList[id];
            friendinfo.level = level;
        }
    }

    /// <summary>
    /// 好友邀请cooldown变化
    /// </summary>
    /// <param name="info"></param>
    public void FriendCooldown(myth.VariableValueProto info)
    {
        // Overwrites or inserts the end time; Update removes the entry once the clock reaches it.
        if (friendCooldownList.ContainsKey(info.id))
        {
            friendCooldownList[info.id] = info.value;
        }
        else
        {
            friendCooldownList.Add(info.id, info.value);
        }
    }

    //获得好友信息. fight cell 调用
    public int GetFriend(int instID)
    {
        // Returns the leader card id of the stranger with this id, or -1 when that id is not a
        // stranger.
        int id = -1;

        if (m_Strangers.ContainsKey(instID))
            id = m_Strangers[instID].leaderCardID;
        return id;
    }

    public void NotifyMessage(myth.NoteProto msg)
    {
        m_MsgList.Add(msg);
    }

    public void RemoveMessage(int index)
    {
        // RemoveAt throws ArgumentOutOfRangeException if the index is outside the note list.
        m_MsgList.RemoveAt(index);
    }
    #endregion
}
