/* 客户端消息发送器 */
using System.Collections.Generic;
using System;
using ProjectM.Network;
using ProjectM;
using m_client_proto;

/// <summary>
/// 客户端向服务器发送消息
/// </summary>
public class NetSender
{
    /// <summary>
    ///  Singleton, 单例
    /// </summary>
    public static NetSender Instance { get { return instance; } }

    /// <summary>
    ///  定义单例变量
    /// </summary>
    static readonly NetSender instance;

    /// <summary>
    ///  静态构造函数, 用于构造
    /// </summary>
    static NetSender()
    {
        // The static constructor runs once, before the first access to Instance, so every caller
        // shares this one object; NetSender holds no fields of its own and only forwards to
        // Client.Instance.
        instance = new NetSender();
    }

    /// <summary>
    ///  私有构造,用于构造
    /// </summary>
    private NetSender()
    {
    }

    #region Connect

    /// <summary>
    ///  关闭网络连接
    /// </summary>
    public void Close()
    {
        // Closing goes straight to the shared Client singleton, so it also ends any connection
        // opened through Client.Instance by other code.
        Client.Instance.Close();
    }

    /// <summary>
    ///  连接到JSMmo server
    /// </summary>
    public System.Boolean Connect(string host, System.Int32 port)
    {
        // The boolean comes unchanged from Client.Instance.Connect; the send methods below do not
        // call this and rely on Globals.Instance.CheckServerConnect to see whether a connection is
        // up.
        return Client.Instance.Connect(host, port);
    }
    #endregion

    #region Send Command
 
    /// <summary>
    /// The login message is gated only by WaitFromServer; there is no CheckServerConnect call here,
    /// unlike SendCreateCharInfo below.
    /// </summary>
    public void SendCheckSessionID(string sessionID)
    {
        // When the gate returns false the method just returns; the caller gets no result or error,
        // so a dropped message is invisible at the call site.
        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildLogin(sessionID));
    }


    public void SendCreateCharInfo(string name, int cardID)
    {
        // The connection check runs first, and because each failed check returns at once,
        // WaitFromServer is never called when the connection check fails.
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SCreateChar(name, cardID));
    }

    public void SendStartPveBattleCmd(bool bIgnore)  //副本战斗开始
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        // With bIgnore true the && short-circuits, so WaitFromServer is not called and the message
        // goes out on the connection check alone; with bIgnore false both gates apply.
        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // A blank proto carries only the command index; the index comes from S2CCommandIndex even
        // though this message travels client to server.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.EnterStage));
    }

    public void SendStageContinueCmd()   //继续执行容器内副本战斗
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.StageContinue));
    }

    public void SendEnterStageCmd(int stageID, bool isBigStage,int helpid, bool bIgnore)    //进入副本选择
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // The builder gets the FinishStagePz index together with the stage id, the isBigStage flag
        // and the helper id, in that order.
        Client.Instance.Send(ProtoMessageBuilder.buildEnterStage((int)S2CCommandIndex.FinishStagePz, stageID, isBigStage, helpid));
    }

    public void SendLeaveStageCmd()    //离开副本
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Same two-gate shape as SendStageContinueCmd; only the command index differs.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.LeaveStagePz));
    }

    public void SendStageRevive()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.StageRevive));
    }

    public void SendSandboxChangeCmd(Dictionary<int, long> sandbox, int leader, int friend, bool bIgnore)    //变阵
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // The sandbox dictionary is handed to the builder as it is, together with the leader and
        // friend ids; nothing here checks or copies it.
        Client.Instance.Send(ProtoMessageBuilder.buildSandboxChange((int)S2CCommandIndex.ChangePz, sandbox, leader, friend));
    }

    public void SendAddConcernCmd(int id)    //添加关注
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Adding and removing a concern send the same id under different indices, ConcernPlayer
        // here and DisConcernPlayer in SendRemoveConcernCmd.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.ConcernPlayer, id));
    }

    public void SentConcernNoteCmd(int id) 
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        // Only the connection check applies here, so this message is sent even when WaitFromServer
        // would have refused it.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.ConcernNote, id));
    }


    public void SendRemoveConcernCmd(int id)   //取消关注
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.DisConcernPlayer, id));
    }

    public void SendOtherPlayerInfoCmd(int id)    //查看玩家信息outhers
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.RefreshOutherPlayerInfo, id));
    }

    public void SendCardStrengthCmd(int id, List<int> items)     //wuqijianghua
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Strengthening and SendCardTransformCmd both use buildCardStrength and differ only in the
        // command index.
        Client.Instance.Send(ProtoMessageBuilder.buildCardStrength((int)S2CCommandIndex.CardStrength, id, items));
    }

    public void SendCardTransformCmd(int id, List<int> items)    //jinjierequest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildCardStrength((int)S2CCommandIndex.CardTransform, id, items));

        // The logging runs after Send: an empty items list logs "count ==0", and a list of three
        // logs items[0] to items[2], one line each.
        Utility.DebugLogWarning("SendCardTransformCmd id:" + id);
        if (items.Count == 0)
            Utility.DebugLogWarning("count ==0");
        for (int i=0;i<items.Count;i++)
        {
            Utility.DebugLogWarning("SendCardTransformCmd items[" + i + "]=" + items[i]);
        }
    }

    public void SendQuestFinishCmd(int questid)   //quest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The quest id is the only payload, wrapped by buildC2SIntProto under QuestFinish.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.QuestFinish, questid));
    }

    public void SendContSignReceiveCmd(int index)  //lianxuqiandao
    {
         if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.AccReceive, index));
    }

    public void SendVipGiftReceiveCmd(int index)  //vipgift
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.ReceiveVipGift, index));
    }

    public void SendNormalActGetCmd() //normaltactgetrequest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.NormalTaskGet));
    }

    /// <summary>
    /// bIgnore defaults to false, so callers who pass only the id get both gates.
    /// </summary>
    public void SendNormalActGetItemCmd(int id, bool bIgnore = false) //normaltactgetrequest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.NormalTaskGetItem, id));
    }


    public void SendNormalActEnterStageCmd(int id, int itemID,int helperid, bool bIgnore)  //normalenterstagerequest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // Three ints go to buildNormalActEnterStage: the task id, the item id and the helper id,
        // in that order.
        Client.Instance.Send(ProtoMessageBuilder.buildNormalActEnterStage((int)S2CCommandIndex.NormalTaskEnterStage, id, itemID, helperid));
    }


    public void SendNormalActGetRewardCmd(int id, int itemID) //normalgetrewardrequest
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // buildC2SVariableValue takes the two ints, id and then itemID, for NormalTaskGetEnergy.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SVariableValue((int)S2CCommandIndex.NormalTaskGetEnergy, id, itemID));
    }

    public void SendItemComposeCmd(int id) 
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.ComposeItems, id));
    }

    public void SendBuyEnergyCmd() //购买体力
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.BuyEnergy));
    }

    public void SendGoldExchangeCmd() 
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The command index is SysRecyleCoinToInfinit, sent as a blank proto with no payload.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.SysRecyleCoinToInfinit));
    }

    public void SendDrawCardCmd(int id, int type)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The draw request is sent before any Umeng call, so the server message goes out whatever
        // the analytics step does.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SVariableValue((int)S2CCommandIndex.Draw, id, type));
        // Only four (id, type) pairs are recorded: id 6 or 5 with type 1 or 3. For example, id 6
        // with type 3 calls Umeng.GA.Buy("draw_dx6", 1, 1288), and id 6 with type 2 is sent but
        // records nothing.
        Utility.DebugLogWarning("SendDrawCardCmd id:" + id + "  type:" + type); 
        //友盟统计
        if (id == 6 && type == 1)
        {
            Umeng.GA.Buy("draw_dx", 1, 248);
            Utility.DebugLogWarning("draw_dx");
        }
        else if (id == 6 && type == 3)
        {
            Umeng.GA.Buy("draw_dx6", 1, 1288);
            Utility.DebugLogWarning("draw_dx6");
        }
        else if (id == 5 && type == 1)
        {
            Umeng.GA.Buy("draw_wxly", 1, 248);
            Utility.DebugLogWarning("draw_wxly");
        }
        else if (id == 5 && type == 3)
        {
            Umeng.GA.Buy("draw_wxly6", 1, 1288);
            Utility.DebugLogWarning("draw_wxly6");
        }        
    }

    public void SendSellCardCmd(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Selling and SendExplodeCardCmd both send a list of card ids through
        // buildC2SIntValuesProto, under CardRecyle and CardStrengthen respectively.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.CardRecyle, cards));
    }

    public void SendExplodeCardCmd(List<int> cards) 
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.CardStrengthen, cards));
    }
    


    public void SendCardDrawActivityListCmd()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.GetDrawPoolInfo));
    }


    public void SendMailGetList() //所有邮件
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.GetAllMail));
    }

    public void SendMailGetInfo( long mailID)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Mail ids are longs, so the three mail methods use buildC2SLongProto rather than the int
        // builder.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SLongProto((int)S2CCommandIndex.GetMailInfo, mailID));
    }

    public void SendMailGetReward(long mailID)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SLongProto((int)S2CCommandIndex.GetMailATTACH, mailID));
    }

    public void SendMailRemove(long mailID)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SLongProto((int)S2CCommandIndex.DeleteMail, mailID));
    }

    public void SendHegemonyOneTokenFight(int instID, bool bIgnore)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // The one-token and three-token fights have the same shape, including the bIgnore bypass,
        // and differ only in WarOneToken versus WarThreeToken.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.WarOneToken, instID));
    }

    public void SendHegemonyThreeTokenFight(int instID, bool bIgnore)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.WarThreeToken, instID));
    }

    public void SendHegemonyRefresh(int times) 
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The times argument is sent as the only int payload of RefreshHegGoal.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.RefreshHegGoal, times));
    }

    public void SendHegemonyGetPay()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.HegGetWage));      
    }

    public void SendBuyToken(int num)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // After the send, the purchase is recorded with count num and a fixed 20 as the third
        // argument, whatever num is; for example, num 5 logs "Token:5 cost:20".
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.BuyToken, num));
        //友盟统计
        Umeng.GA.Buy("Token", num, 20);
        Utility.DebugLogWarning("Token:" + num+" cost:20");
    }


    public void SendGuideNext(int index)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.GuideIndex, index));
    }

    public void SendBarrackDeploy(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The five deploy methods below share one shape: a list of card ints sent under a
        // different command index each time (ZhanWeiOp, WubinOp, WeiyuanOp, QiangbiOp, ZhongliOp).
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.ZhanWeiOp, cards));
    }


    public void SendOrdnanceDeploy(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.WubinOp, cards));
    }

    public void SendCouncilDeploy(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.WeiyuanOp, cards));
    }

    public void SendWallDeploy(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.QiangbiOp, cards));
    }

    public void SendMineDeploy(List<int> cards)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.ZhongliOp, cards));
    }

    public void SendGetMineIncomeInfo()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.KuangshiInfo));
    }

    public void SendHarvestOwnMineIncome()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.KuangshiShouhuo));
    }


    public void SendHarvestCapeMineIncome(int id)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // Unlike SendHarvestOwnMineIncome, which sends a blank proto, this one carries the id as
        // an int payload.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.HuodeShouhuo,id));
    }

    public void SendGetOccupyInfo()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.JuntuanXinxi));
    }

    public void SendBeachHeadGetTargets()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.DenShanXinxi));
    }

    public void SendBeachHeadAttack(int id, int val,bool bIgnore)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // Two ints, id and then val, are sent under DenShanOne; bIgnore bypasses the wait gate as
        // in the other bIgnore methods.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SVariableValue((int)S2CCommandIndex.DenShanOne, id,val));
    }

    public void SendBeachHeadResistance(int token, bool bIgnore)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!bIgnore && !Globals.Instance.WaitFromServer())
            return;

        // Both gates run before this branch, so when token is 1 or 3 one blank proto is sent, and
        // any other value, such as 2, sends nothing after the gates have been passed.
        if (token == 1)
        {
            Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.DenShanOneResist));
        }
        else if (token == 3)
        {
            Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.DenShanThreeResist));
        }
            
    }

    public void SendAccumulateLoginReward()
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.AccLoginReceive));
    }


    //支付消息
    public void SendGetBill()
    {
        // Billing requests check only the connection; WaitFromServer is not consulted.
        if (!Globals.Instance.CheckServerConnect())
            return;

        Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.BillingReq));
    }
    #endregion


    public void SendGetCoupon(string cdkey)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;
        // The log line comes before the send and does not include the cdkey; the key itself goes
        // out as a string proto.
        Utility.DebugLogWarning("SendGetCoupon");
        Client.Instance.Send(ProtoMessageBuilder.buildC2SStringProto((int)S2CCommandIndex.GetCDkeyReward, cdkey));
    }

    /// <summary>
    /// Chat checks only the connection, so messages can be sent without passing WaitFromServer.
    /// </summary>
    public void SendTalkMsg(int channelType, int playerID, string msg)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;       

        // The full message text is written to the debug log along with the target player id and
        // the channel.
        Utility.DebugLogWarning("C2S TALK: to:" + playerID + " msg:" + msg + " channelType:" + channelType);

        Client.Instance.Send(ProtoMessageBuilder.buildC2STalk((int)S2CCommandIndex.TalkInfo, channelType, playerID, msg));
    }
    #region add for send equipment
    public void SendEquipDress(int cardInstID,int equipInsID)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;
        // The two ids are packed as a list with the card first and the equipment second; swapping
        // the Add calls changes the payload sent under DressSingleEquip.
        List<int> vals = new List<int>();

        vals.Add(cardInstID);
        vals.Add(equipInsID);
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntValuesProto((int)S2CCommandIndex.DressSingleEquip, vals));
        Utility.DebugLogWarning("SendEquipDress cardInstID:" + cardInstID + " equipID" + equipInsID);
    }
    //使用元宝强化卡片
    public void SendCardUpgradeDiamond(int cardInstID)
    {
        // This method has neither CheckServerConnect nor WaitFromServer and calls Send directly.
        Utility.DebugLogWarning("SendCardUpgradeDiamond cardInstID:" + cardInstID);
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntProto((int)S2CCommandIndex.OneKeyCardStrengthen, cardInstID));
    }

    //强化装备
    public void SendEquipStrength(int equipInstID,int strengthenTimes)
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        Utility.DebugLogWarning("SendEquipStrength equipInstID:" + equipInstID+" times:"+ strengthenTimes);
        // buildC2SIntIntProto takes the equipment instance id, then the number of strengthen
        // times.
        Client.Instance.Send(ProtoMessageBuilder.buildC2SIntIntProto((int)S2CCommandIndex.EquipStrength, equipInstID, strengthenTimes));
    }

    //装备注魔
    public void SendEquipEnchant(int equipInstId, Dictionary<int, ItemInfo> foods) //装备附魔
    {
        if (!Globals.Instance.CheckServerConnect())
            return;

        if (!Globals.Instance.WaitFromServer())
            return;

        // The foods dictionary of ItemInfo entries is passed to buildEquipFoods along with the
        // equipment id, with no check here.
        Client.Instance.Send(ProtoMessageBuilder.buildEquipFoods((int)S2CCommandIndex.EquipEnchant, equipInstId, foods));
    }

    #endregion

    public void SendGlodExchangeSilver()
    {
    }

}
