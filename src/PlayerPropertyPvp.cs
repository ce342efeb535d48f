/*
 * Holds PvP state: an array of hegemony targets with their sandbox layouts, the refresh counter,
 * rank values, tokens and reward data. Targets are built from a targets proto and afterwards
 * patched in place while their count stays the same. Update resets the refresh counter when the
 * day number, computed from the main property's clock with the same formula as the energy reset,
 * rises past the stored day.
 */
using UnityEngine;
using System.Collections.Generic;
using myth;

//目标-沙箱，每个位
public class TargetSandboxSlotInfo
{
	//<<<<<<<<卡槽位置
	public int slotId;
	
	//<<<<<<<<卡牌id
	public int cardID;
	
	//<<<<<<<<卡牌等级
	public int cardLevel;
	
	//<<<<<<<<卡牌钻石等级
	public int diamondLevel;
	
	public void SetData(TargetSandboxSlotProto info)
	{
		slotId = info.slotId;
		
		cardID = info.cardId;
		
		cardLevel = info.cardlevel;

        diamondLevel = info.cardDiamond;
	}
}
//目标-沙箱
public class TargetSandboxInfo
{
	//<<<<<<<<首领位置
	public int leader;
	
	//<<<<<<<<卡槽列表
	public List<TargetSandboxSlotInfo> sandboxInfo = new List<TargetSandboxSlotInfo>();
	
	public void SetData(TargetSandboxProto info)
	{
		leader = info.leader;
		// Cleared before filling, so the slot list always matches the latest proto.
		sandboxInfo.Clear();
		for(int i = 0, imax = info.slots.Count; i < imax; i++)
		{
			TargetSandboxSlotInfo data = new TargetSandboxSlotInfo();
			data.SetData(info.slots[i]);
			sandboxInfo.Add(data);
		}
	}
}


//目标结构体定义
public class HegemonyTargetInfo
{
	//<<<<<<<<主公名字
	public string name;
	
	//<<<<<<<<玩家ID
	public int id;
	
	//<<<<<<<<主公等级
	public int level;
	
	//<<<<<<<<主公排名
	public int rank;
	
	//<<<<<<<<主公状态
	public int status;
	
	//<<<<<<<<主公社合力
	public int power;
	
	//<<<<<<<<目标的沙箱信息
	public TargetSandboxInfo sandboxInfo = new TargetSandboxInfo();
	
	public void SetData(HegemonyTargetProto info)
    {
		name = info.name;
		
		id = info.id;
		
		level = info.level;
		
		rank = info.rank;
		
		status = info.status;
		
		power = info.power;
        
        sandboxInfo.SetData(info.sandbox);

    }
}

//PVP领取奖励数据
public class PvPGetPayInfo
{
	//<<<<<<<<上次领奖时间，GMT的0点到现在是第几天
	public int m_LastHegemonyPayDay;
	
	//<<<<<<<<最近1次领取后增加的未领取的银币
	public int m_Silver;
	
	//<<<<<<<<最近1次领取后增加的未领取的钻石
	public int m_Gold;
}

public class PlayerPropertyPvp : MonoBehaviour
{
	//<<<<<<<<目标列表
	public HegemonyTargetInfo[] m_TargetList;
	
	//<<<<<<<<目标刷新按钮点击次数
	public int m_RefreshHegemonyCount;
	
	//<<<<<<<<上次刷新日期：GMT的0点到现在是第几天
	public int m_LastRefreshHegemonyDay;
	
	//<<<<<<<<玩家持有的铜钱数
	public int m_Token;

    public int m_RankLevel;

    public int m_RankExp;

    public int m_MaxPower;

	//<<<<<<<<上次领奖信息
	public PvPGetPayInfo m_GetPayInfo = new PvPGetPayInfo();

    private PlayerPropertyMain m_PlayerMain;
	
	// Use this for initialization
	void Start () 
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        m_PlayerMain = player.m_property.m_mainPro;
	}

    void Update()
    {
        if (m_PlayerMain != null)
        {
            //目标刷新按钮点击次数的日期判定，用于判断次数是否需要清0
            int dayNumber = (int)(((m_PlayerMain.CurTimeMillisecond / 1000) / 3600 + 8) / 24);
            if (dayNumber > m_LastRefreshHegemonyDay)
            {
                m_LastRefreshHegemonyDay = dayNumber;
                m_RefreshHegemonyCount = 0;
            }
        }
    }

	#region 界面调用接口
	
	/// <summary>
	/// Always allocates a new array, so HegemonyTargetInfo objects held from an earlier call are no
	/// longer part of it.
	/// </summary>
	public void Init(HegemonyTargetsProto proto)
	{
		int count = proto.targets.Count;
		m_TargetList = new HegemonyTargetInfo[count];
		
		for(int i = 0; i < count; i++)
		{
			HegemonyTargetInfo data = new HegemonyTargetInfo();
			
			data.SetData(proto.targets[i]);
			
			m_TargetList[i] = data;
		}
	}

//参数：目标序号，目标状态
    public void PvpTargetStatusChange(int slot, int status)
    {
        if (slot < 0 || slot >= m_TargetList.Length)
        { 
            return;
        }
        m_TargetList[slot].status = status;
    }

    /// <summary>
    /// A null list is built and stamps the current day as the last pay day; a list whose length
    /// differs from the proto is rebuilt; a list of equal length is updated target by target at the
    /// same indexes.
    /// </summary>
    public void PvpTargetsChange(HegemonyTargetsProto proto)
    {
        //第一次是init的时候才走这个流程，以后不会走了 
        if (m_TargetList == null)
        {
            Init(proto);
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain pro = player.m_property.m_mainPro;
            int day = (int)(((pro.CurTimeMillisecond / 1000) / 3600 + 8) / 24);
            m_GetPayInfo.m_LastHegemonyPayDay = day;
        }//有时候目标进入可交战之后状态就会恢复，所以这是一个补丁
        else if (m_TargetList.Length != proto.targets.Count)
        {
            Init(proto);
        }
        else
        {
            // Updating in place keeps the existing target objects, so references to them see the
            // new data.
            for (int i = 0, imax = proto.targets.Count; i < imax; ++i )
            {
                m_TargetList[i].SetData(proto.targets[i]);
            }
        }
    }

//pvp领奖信息
    public void SetGetPayInfo(int lastDay, int silver, int gold)
    {
        m_GetPayInfo.m_LastHegemonyPayDay = lastDay;
        m_GetPayInfo.m_Silver = silver;
        m_GetPayInfo.m_Gold = gold;
    }
	
	#endregion 
}
