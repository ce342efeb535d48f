/*
 * Holds the main player's account state (currencies, level, items, stage progress, sandbox slots,
 * VIP, sign-in, energy and reconnect data), filled from server protos. Update advances a local
 * millisecond clock by unscaled frame time and resets the energy count when the day number taken
 * from that clock rises; the friend and PvP properties read the same clock for their cooldown and
 * daily checks. Query helpers combine this state with the card property and data managers to test
 * bag capacity, leadership and whether enough currency is held.
 */
using UnityEngine;
using System.Collections.Generic;
using myth;



public class ItemInfo
{
//<<<<<<<背包物品属性
    public int m_ItemID;

	public int m_num;
	
    public ItemInfo()
	{
	}
	
	public void SetInfo(myth.ItemProto info)
	{
		m_ItemID = info.id;
		m_num = info.num;
	}
}

public class  StageInfo
{         
	//<<<<<<<<普通关卡
	public int currentNormalStageID = 0; // 当前关卡
	//<<<<<<<<大关卡
	public int currentBigStageID; // 当前大关卡
	
	//<<<<<<<大关卡挑战次数集合
	public Dictionary<int,int> lastBigStages = new Dictionary<int, int>();
	
	public int lastBigStageDay; // 上次大关卡挑战的日期

    public void SetData(StagesProto info)
    {
	    lastBigStages.Clear();
		currentNormalStageID = info.currentNormalStageId; // 当前关卡
        Utility.DebugLogWarning(">>>>>>>>>>>>>currentNormalStageID :" + currentNormalStageID);
		currentBigStageID = info.currentBigStageId; // 当前大关卡
		lastBigStageDay = info.lastBigStageDay;
		for(int i = 0,imax =  info.lastBigStages.Count; i < imax; i++)
		{
			// Challenge counts arrive as proto values and are cast to int; a repeated stage id
			// throws on Add.
			lastBigStages.Add(info.lastBigStages[i].id, (int)info.lastBigStages[i].value);
		}
    }
}

public class SandboxInfo
{
	//<<<<<<<<诸侯城卡槽 id 卡牌instID
	public Dictionary<int, long> slots = new Dictionary<int, long>();
	
	//<<<<<<<<首领卡槽位置
	public int leader;
	
	//<<<<<<<<援军卡槽位置
	public int friend;
	
	public void SetData(SandboxProto info)
	{
		slots.Clear();
		
		leader = info.leader;
		friend = info.helper;
		
		foreach(VariableValueProto slot in info.slots.values)
		{
			// Dictionary.Add throws if the proto repeats a slot id; HasCard and IsLeaderShipFull
			// read these values as card instance ids.
			slots.Add(slot.id, slot.value);
		}
	}
}

public class VipInfo
{
	//<<<<<<<<经验值
	public int exp;
	
	//<<<<<<<<等级
	public int level;
	
	//<<<<<<<<最近一天充值经验值
	public int lastDayExp;
	
	//<<<<<<<<最近充值日期
	public int lastExpDay;
}

public class ContSignInfo
{
	//<<<<<<<<连续签到次数
	public int m_ConsecutiveDays;
	
	//<<<<<<<<连续签到领取标记（自服务器开服日起，位的值每天会加1，值为0表示未领取，大于0表示 已领取）
	public int m_ConsecutiveFlag;
	
	//<<<<<<<<累计签到次数
	public int m_CumulateNum;
	
	//<<<<<<<<累计领取次数（计算领取奖励时，根据领取奖励次数来进行下一天领取，无需考虑是否有空码）
	public int m_CumulateRewardNum;
	
	//<<<<<<<<连续签到领取标记
	public void ContSignRewardReceive(int day)
	{
		if(day >= 0)
		{
			// Sets bit number day; day 3 on a flag of 1 gives 9. Negative days are ignored, and
			// because C# masks an int shift count to five bits, day 32 sets bit 0 again.
			m_ConsecutiveFlag = m_ConsecutiveFlag | (1 << day);
		}
	}
}

public class EnergyInfo
{
	//<<<<<<<<体力恢复次数
	public int count;
	
	//<<<<<<<<最近一次恢复时间
	public int lastDay;
}

public class ReconnectInfo
{
	//<<<<<<<<IP
	public string m_ServerIp;
	
	//<<<<<<<<端口
	public int m_Port;
	
	//<<<<<<<<服务端唯一ID 
	public string m_SessionID;
	
	//<<<<<<<<有效期
	public long m_ExpireTime;
}

public class PlayerPropertyMain : MonoBehaviour 
{
	//<<<<<<<<<<<<<<<<<PlayerProperty<<<<<<<<<<<<<<<<<<<<<<<<<<<<
	
	//<<<<<<<<ID
	public int m_id;
	
	//<<<<<<<<昵称
	public string m_name;
	
	//<<<<<<<<钻石1
	public int m_gold1;
	
	//<<<<<<<<钻石2
	public int m_gold2;
	
	//<<<<<<<<银币
	public long m_silver;
	
	//<<<<<<<<体力
	public int m_energy;
	
	//<<<<<<<<等级
	public int m_level;
	
	//<<<<<<<<经验
	public int m_exp;

    //<<<<<<<<背包容量
    public int m_BagSlotsNum = 20;
    
    //<<<<<<<<银币兑换次数
    public int m_GoldExchangeCount;
    
    //<<<<<<<<上次银币兑换日期
    public int m_LastGoldExchangeDay;

    //<<<<<<<<新手指引步骤
    public int m_NewGuideStep = 0;

    //<<<<<<<<vip礼包
    public int m_vipGift = 0;

    //<<<<<<<<加速
    public int m_Speedup = 0;

    //主界面上的当前时间毫秒
    private double curTimeMillisecond = -1;
	
	//<<<<<<<背包物品集合
	public Dictionary<int,ItemInfo> m_Items = new Dictionary<int, ItemInfo>();
	
	//<<<<<<<闯关信息
	public StageInfo m_StageInfo = new StageInfo();
	
	//<<<<<<<诸侯城信息
	public SandboxInfo m_SandboxInfo = new SandboxInfo();
	
	//<<<<<<<VIP信息
	public VipInfo m_VipInfo = new VipInfo();
	
	//<<<<<<<连续签到信息
	public ContSignInfo m_ContSign = new ContSignInfo();
	
	//<<<<<<<体力信息
	public EnergyInfo m_EnergyInfo = new EnergyInfo();
	
	//<<<<<<<重发信息
	public ReconnectInfo m_ReconnectInfo = new ReconnectInfo();
	
	void Awake () 
	{

	}
	
	void Start()
	{
		
    }
	
	// Update is called once per frame
	void Update () 
	{
        // The unscaled frame time keeps the clock running in real time when the game is sped up
        // or paused.
        curTimeMillisecond += Time.unscaledDeltaTime * 1000f;
        TickEnergy();
	}
    private void TickEnergy()
    {
        if (m_EnergyInfo != null)
        {
            // Day number is (hours on the clock + 8) / 24, truncated, so the day changes where the
            // hour count plus 8 reaches a multiple of 24; a clock of 57,600,000 ms is 16 hours,
            // and (16 + 8) / 24 gives day 1. At the starting clock of -1 this gives day 0.
            int dayNumber = (int)(((CurTimeMillisecond / 1000) / 3600 + 8) / 24);
            if (dayNumber > m_EnergyInfo.lastDay)
            {
                m_EnergyInfo.lastDay = dayNumber;
                m_EnergyInfo.count = 0;
            }
        }
    }

	#region 消息返回

    //检查卡牌是否已经超过了限额
    public bool HasCardBagFull()
    {
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain pro = player.m_property.m_mainPro;
		PlayerPropertyCard cardPro = player.m_property.m_CardPro;
        LevelData levelData = Globals.Instance.LevelManager.GetLevelData(pro.m_level - 1);
        VipData vipdata = Globals.Instance.OtherDataManager.GetVipData(m_VipInfo.level);
        if (vipdata != null)
        {
            return cardPro.m_CardList.Count >= (vipdata.m_MaxSlot + levelData.baseSlots);
        }
        return false;
    }
	//重连信息
	public void SetReconnectInfo(string ip, int port, string sessionID, long time)
	{
		m_ReconnectInfo.m_ServerIp = ip;
		
		m_ReconnectInfo.m_Port = port;
		
		m_ReconnectInfo.m_SessionID = sessionID;
		
		m_ReconnectInfo.m_ExpireTime = time;
	}

	//物品
	public void SetItemData(ItemsProto info)
	{
		m_Items.Clear();
		int count = info.items.Count;
		for (int i = 0; i < count; i++)
		{
			ItemInfo data = new ItemInfo();
			data.SetInfo(info.items[i]);
			m_Items.Add(data.m_ItemID, data);
		}
	}
	
	//闯关信息
	public void SetStageData(StagesProto info)
	{
		m_StageInfo.SetData(info);
	}
	//诸侯城卡槽
	public void SetSandboxData(SandboxProto info)
	{
		m_SandboxInfo.SetData(info);
	}
	
	//VIP信息
	public void SetVipData(VipProto info)
	{
		m_VipInfo.exp =	info.exp;
		m_VipInfo.level = info.level;
		m_VipInfo.lastDayExp = info.lastDayExp;
		m_VipInfo.lastExpDay = info.lastExpDay;
	}

	#endregion

	#region 接口调用

	//是否已上阵的卡牌
	public bool HasCard(int instID)
	{
		// Linear scan over the sandbox slot values; the int instance id is widened to long for the
		// comparison.
		bool has = false;
		
		foreach(KeyValuePair<int, long> pair in m_SandboxInfo.slots)
		{
			if(instID == pair.Value)
			{
				has = true;
				break;
			}
		}
		
		return has;
	}
	
	//获得物品数量：材料、消耗品、装备、情报
	public int GetItemNum(int id)
	{
		int num = 0;
		if(m_Items.ContainsKey(id))
		{
			num = m_Items[id].m_num;
		}
		return num;
	}
    //统帅力是否满足
	public bool IsLeaderShipFull()
	{
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyCard cardPro = player.m_property.m_CardPro;
		int leaderShip = 0;//统帅力
        foreach (KeyValuePair<int, long> pair in m_SandboxInfo.slots)
		{
            CardInfo card = cardPro.GetCard((int)pair.Value);
            if(card != null)
            {
                CardData cardData = Globals.Instance.CardManager.GetCardData(card.id);
                if (cardData != null)
                {
                    leaderShip += cardData.m_LeaderShip;
                }
            }
		}
		if(leaderShip <= 0)
		{
			return false;
		}
		LevelData data = Globals.Instance.LevelManager.GetLevelData(this.m_level - 1);
        if (leaderShip < data.leaderShip)
        {
            return false;
        }
		return true;
	}

	//该关卡还剩余多少次
	public int GetBigStageLeftTimes(int stageid)
	{
		// Starts from 2 and subtracts the stored challenge count, so a stage with no record has 2
		// left; the result is not clamped, so a count of 3 gives -1.
		int leftCount = 2;
		
		if(m_StageInfo.lastBigStages.ContainsKey(stageid))
		{
			leftCount -= m_StageInfo.lastBigStages[stageid];
			return leftCount;
		}
		
		return leftCount;
	}
	#endregion

	#region 消息
	
	public void BigStageStatusChange(BigStageStatusChangeProto info)
	{
		m_StageInfo.lastBigStageDay = info.lastDate;//上次大关卡挑战的日期
		if(m_StageInfo.lastBigStages.ContainsKey(info.stageId))
		{
			m_StageInfo.lastBigStages[info.stageId] = info.enterCount;//大关卡挑战次数
		}
		else
		{
			m_StageInfo.lastBigStages.Add(info.stageId,info.enterCount);
		}
	}
	
	public void CurrentBigStageChange(int val)
	{
		m_StageInfo.currentBigStageID = val;
	}

	public void InitContSign(ContSignProto proto)
    {
        m_ContSign.m_ConsecutiveDays = proto.consecutiveNum;
        m_ContSign.m_ConsecutiveFlag = proto.consecutiveReceiveFlag;
        m_ContSign.m_CumulateNum = proto.cumulativeNum;
        m_ContSign.m_CumulateRewardNum = proto.cumulativeRewardNum;
    }

	#endregion 
	

    /// <summary>
    /// An entry already held takes the new count and is removed when that count is 0; an unknown id
    /// gets a new entry even when num is 0.
    /// </summary>
    public void ItemNumChange(int id, int num)
    {
        if (m_Items.ContainsKey(id))
        {
            m_Items[id].m_num = num;
            if (num == 0)
            {
                m_Items.Remove(id);
            }
        }
        else
        {
            ItemInfo item = new ItemInfo();
            item.m_ItemID = id;
            item.m_num = num;
            m_Items.Add(id, item);
        }
    }

    //条件判断 银币不足直接跳出
    public bool CheckSilver(int silver, bool isNeedTip = true)
    {
        if (m_silver < silver)
        {
            // 弹出UI
            if (isNeedTip)
            {
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.SilverNotEnough);
            }
            return false;
        }
        else
            return true;
    }

    //条件判断 钻石不足直接跳出
    public bool CheckGold(int gold, bool isNeedTip = true)
    {
        // The two gold balances are added together; 30 plus 50 covers a cost of 80.
        if ((m_gold1 + m_gold2) < gold)
        {
            // 弹出UI
            if (isNeedTip)
            {
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.GoldNotEnough);
            }
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Setting the value replaces the local clock, and Update keeps advancing it from that value.
    /// </summary>
    public double CurTimeMillisecond
    {
        get { return curTimeMillisecond; }
        set { curTimeMillisecond = value; }
    }

}
