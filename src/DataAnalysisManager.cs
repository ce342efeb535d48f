/*
 * Collects gameplay actions and context from game code and reports them as analytics events. Game
 * code calls the Collect methods as things happen, which bump counters, fill argument arrays or
 * store values in PlayerPrefs. Later a CollectData_ method, or CollectData with a
 * DataAnalysisType, reads that state, builds a string dictionary, sends it through
 * Analytics.Event, ExternAPIProxy or Umeng.GA, and for most counters resets them so the next
 * report counts only new actions. Context such as battle type and result, PvP target or the main
 * card must be collected before the matching report, or stale or empty values are sent.
 */
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Umeng;

/// <summary>
/// Counters and argument arrays live in fields of this component and are lost when it is destroyed;
/// only the values written to PlayerPrefs outlast it.
/// </summary>
public class DataAnalysisManager : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////
    // function
    //////////////////////////////////////////////////////////////////////////
    #region _function_

    public enum DataAnalysisType
    {
        NormalBattle,
        EliteBattle,
        ActivityBattle,
        BuyEnergy,
        BattleRevive,
        NormalPVP,
        StrengthenPVP,
        BuyPVPCoin,
        RefreshPVPList_Allwin,
        RefreshPVPList_NoneAllwin,
        GetPVPIncome,
        BeachHeadManage,
        BeachHeadConquer,
        BeachHeadFreedom,
        LevelupCard,
        TransCard,
        SellCard,
        GACHACard,

        InviteFriendAfterBattle,
        InviteFriendByID,
        InviteFriendByList,

        FinishQuest,

        ComposeTreasure,
        RechargeGold,
        GetVIPGift,

        ReadMail,
        ReadHelp,

        StartLevel,         // 开始关卡
        FinishLevel,        // 完成关卡
        FailLevel,          // 失败关卡



        /// <summary>
        /// _NUM has no case in CollectData, so passing it reports nothing.
        /// </summary>
        _NUM
    }

    /// <summary>
    /// Sends one report for the given type. The args array is indexed without checks, so each type
    /// that reads it needs a non-null array of enough entries: four for the battle types, three for
    /// GetPVPIncome, two for PvP, GACHA and quest, and one for the invite, treasure, VIP,
    /// beachhead, transform and level types. The counter-based types, ReadMail, RechargeGold and
    /// the card level-up and sell types ignore args and read state collected earlier.
    /// </summary>
    public void CollectData(DataAnalysisType type, string[] args = null)
    {
        // Each case that uses the dictionary clears it before filling, so a report carries only
        // that case's keys.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string log = string.Empty;

        switch (type)
        {
            case DataAnalysisType.NormalBattle:
                {
                    dict.Clear();
                    // The first key is the stored battle ID and its value the stored result, so
                    // each battle gets its own key; e.g. CollectBattleID(105) and
                    // CollectBattleResult(1) add ["105", "1"].
                    dict.Add(PlayerPrefs.GetString("KD_BATTLE_ID"), PlayerPrefs.GetString("KD_BATTLE_RESULT"));
                    dict.Add("rewardSilver", args[0]);
                    dict.Add("rewardGold", args[1]);
                    dict.Add("rewardItem", args[2]);
                    dict.Add("rewardCardID", args[3]);
                    Analytics.Event("NormalBattle", dict);

                    // Only this battle type writes its parameters to the debug log, as e.g. "[105
                    // 1],[rewardSilver 200]," with a trailing comma.
                    foreach (var item in dict)
                        log += "[" + item.Key + " " + item.Value + "],";

                    Utility.DebugLog(">>>>>>>Event:NormalBattle dict:" + log);
                }
                break;
            case DataAnalysisType.EliteBattle:
                {
                    dict.Clear();
                    // Same layout as NormalBattle, sent under the elite event name and without the
                    // debug log.
                    dict.Add(PlayerPrefs.GetString("KD_BATTLE_ID"), PlayerPrefs.GetString("KD_BATTLE_RESULT"));
                    dict.Add("rewardSilver", args[0]);
                    dict.Add("rewardGold", args[1]);
                    dict.Add("rewardItem", args[2]);
                    dict.Add("rewardCardID", args[3]);
                    Analytics.Event("EliteBattle", dict);
                }
                break;
            case DataAnalysisType.ActivityBattle:
                {
                    dict.Clear();
                    dict.Add(PlayerPrefs.GetString("KD_BATTLE_ID"), PlayerPrefs.GetString("KD_BATTLE_RESULT"));
                    dict.Add("rewardSilver", args[0]);
                    dict.Add("rewardGold", args[1]);
                    dict.Add("rewardItem", args[2]);
                    dict.Add("rewardCardID", args[3]);
                    Analytics.Event("ActivityBattle", dict);
                }
                break;
            case DataAnalysisType.BuyEnergy:
                {
                    CollectData_BuyEnergy();
                }
                break;
            case DataAnalysisType.BattleRevive:
                {
                    // Resetting after sending makes each event report only the revives since the last.
                    if (m_BattleReviveTimes > 0)
                    {
                        Analytics.Event("BattleRevive", m_BattleReviveTimes.ToString());
                        m_BattleReviveTimes = 0;
                    }
                }
                break;
            case DataAnalysisType.NormalPVP:
                {
                    dict.Clear();
                    dict.Add("cid", args[0]);
                    dict.Add("result", args[1]);
                    Analytics.Event("NormalPVP", dict);
                }
                break;
            case DataAnalysisType.StrengthenPVP:
                {
                    dict.Clear();
                    dict.Add("cid", args[0]);
                    dict.Add("result", args[1]);
                    Analytics.Event("StrengthenPVP", dict);
                }
                break;
            case DataAnalysisType.BuyPVPCoin:
                {
                    // Like the revive count, this purchase counter is reset once it is sent.
                    if (m_pvpBuyToken != 0)
                    {
                        Analytics.Event("BuyPVPCoin", m_pvpBuyToken.ToString());
                        m_pvpBuyToken = 0;
                    }
                }
                break;
            case DataAnalysisType.RefreshPVPList_Allwin:
                {
                    // Index 0 counts refreshes flagged as total win and index 1 the rest; each is
                    // sent and zeroed on its own, so reporting one leaves the other's count
                    // intact.
                    if (m_pvpRefreshTimes[0] != 0)
                    {
                        Analytics.Event("RefreshPVPList_Allwin", m_pvpRefreshTimes[0].ToString());
                        m_pvpRefreshTimes[0] = 0;
                    }
                }
                break;
            case DataAnalysisType.RefreshPVPList_NoneAllwin:
                {
                    if (m_pvpRefreshTimes[1] != 0)
                    {
                        Analytics.Event("RefreshPVPList_NoneAllwin", m_pvpRefreshTimes[1].ToString());
                        m_pvpRefreshTimes[1] = 0;
                    }
                }
                break;
            case DataAnalysisType.GetPVPIncome:
                {
                    // Expects args in the order result, gold, silver.
                    dict.Clear();
                    dict.Add("result", args[0]);
                    dict.Add("glod", args[1]);
                    dict.Add("silver", args[2]);
                    Analytics.Event("GetPVPIncome", dict);
                }
                break;
            case DataAnalysisType.BeachHeadManage:
                {
                    // Only forwards to the proxy; no dictionary or counter is involved.
                    ExternAPIProxy.LogEvent_ID12();
                }
                break;
            case DataAnalysisType.BeachHeadConquer:
                {
                    CollectData_ConquerBattle(args);
                }
                break;
            case DataAnalysisType.BeachHeadFreedom:
                {
                    CollectData_FreedomBattle(args);
                }
                break;
            case DataAnalysisType.LevelupCard:
                {
                    CollectData_CardLevelup();
                }
                break;
            case DataAnalysisType.TransCard:
                {
                    // The result card comes from args[0], while the main card, cost cards and cost
                    // items must already be stored by the CardTransfrom methods. The array is not
                    // cleared here, so materials carry over to the next transform unless
                    // ClearCardTransfromMaterialList runs first.
                    m_CardTransfromArgs[3] = args[0];

                    dict.Clear();
                    dict.Add("main", m_CardTransfromArgs[0]);
                    dict.Add("costCard", m_CardTransfromArgs[1]);
                    dict.Add("costItemID", m_CardTransfromArgs[2]);
                    dict.Add("resultCard", m_CardTransfromArgs[3]);
                    Analytics.Event("TransCard", dict);
                }
                break;
            case DataAnalysisType.SellCard:
                {
                    CollData_SellCard();
                }
                break;
            case DataAnalysisType.GACHACard:
                {
                    dict.Clear();
                    dict.Add("cardBagID", args[0]);
                    dict.Add("type", args[1]);
                    Analytics.Event("GACHACard", dict);
                }
                break;
            case DataAnalysisType.InviteFriendAfterBattle:
                {
                    Analytics.Event("InviteFriendAfterBattle", args[0]);
                }
                break;
            case DataAnalysisType.InviteFriendByID:
                {
                    Analytics.Event("InviteFriendByID", args[0]);
                }
                break;
            case DataAnalysisType.InviteFriendByList:
                {
                    Analytics.Event("InviteFriendByList", args[0]);
                }
                break;
            case DataAnalysisType.FinishQuest:
                {
                    dict.Clear();
                    dict.Add("questId", args[0]);
                    dict.Add("level", args[1]);
                    Analytics.Event("FinishQuest", dict);
                }
                break;
            case DataAnalysisType.ComposeTreasure:
                {
                    Analytics.Event("ComposeTreasure", args[0]);
                }
                break;
            case DataAnalysisType.RechargeGold:
                {
                    CollcetData_RechangeMoney();
                }
                break;
            case DataAnalysisType.GetVIPGift:
                {
                    Analytics.Event("GetVIPGift", args[0]);
                }
                break;
            case DataAnalysisType.ReadMail:
                {
                    // Reports only when the second slot of the reward set by CollectReadMailReward
                    // is not the empty string. The array is not reset after sending, so another
                    // ReadMail call resends the same reward.
                    if (m_ReadMailReward[1] != string.Empty)
                    {

                        dict.Clear();
                        dict.Add("item", m_ReadMailReward[0]);
                        dict.Add("gold", m_ReadMailReward[1]);
                        dict.Add("silver", m_ReadMailReward[2]);
                        dict.Add("cardId", m_ReadMailReward[3]);

                        Analytics.Event("ReadMail", dict);
                    }
                }
                break;
            case DataAnalysisType.ReadHelp:
                {
                    if (m_ReadHelpTimes > 0)
                    {
                        Analytics.Event("ReadHelp", m_ReadHelpTimes.ToString());
                        m_ReadHelpTimes = 0;
                    }
                }
                break;
            case DataAnalysisType.StartLevel:
                {
                    Utility.DebugLogWarning("StartLevel id:" + args[0]);
                    // Level start, finish and fail go to the GA level calls rather than custom
                    // events, keyed by the level ID in args[0], and each also logs a warning.
                    Umeng.GA.StartLevel(args[0]);
                }
                break;
            case DataAnalysisType.FinishLevel:
                {
                    Utility.DebugLogWarning("FinishLevel id:" + args[0]);
                    Umeng.GA.FinishLevel(args[0]);
                }
                break;
            case DataAnalysisType.FailLevel:
                {
                    Utility.DebugLogWarning("FailLevel id:" + args[0]);
                    Umeng.GA.FailLevel(args[0]);
                }
                break;
        }
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////
    // data
    //////////////////////////////////////////////////////////////////////////
    #region _data_

    #region CommonData

    public enum BattleType
    {
        None,
        Normal,
        Elite,
        Activity,

        _NUM
    }

    public void CollectBattleType(BattleType type)
    {
        // Stored in PlayerPrefs so the type stays available until CollectData_BattleData reads it,
        // even after this component is gone.
        PlayerPrefs.SetInt("KD_BATTLE_TYPE", (int)type);
    }

    public void CollectBattleID(int id)
    {
        PlayerPrefs.SetString("KD_BATTLE_ID", id.ToString());
    }

    public void CollectBattleResult(int isWinner)
    {
        // Stored as text; CollectData_BattleData treats "-1" as no usable result and skips the
        // report.
        PlayerPrefs.SetString("KD_BATTLE_RESULT", isWinner.ToString());
    }

    /// <summary>
    /// Reports the battle only when type, ID and result keys all exist, the type is above None and
    /// the result is not "-1"; e.g. stored type 2 (Elite) with result "1" routes to EliteBattle
    /// with data as the four reward strings. The stored keys are not cleared here, so a later call
    /// reports the same battle again unless the type or result is reset.
    /// </summary>
    public void CollectData_BattleData(string[] data)
    {
        if (!PlayerPrefs.HasKey("KD_BATTLE_TYPE"))
            return;
        if (!PlayerPrefs.HasKey("KD_BATTLE_ID"))
            return;
        if (!PlayerPrefs.HasKey("KD_BATTLE_RESULT"))
            return;

        if (PlayerPrefs.GetInt("KD_BATTLE_TYPE") > (int)BattleType.None && PlayerPrefs.GetString("KD_BATTLE_RESULT") != "-1")
        {
            switch (PlayerPrefs.GetInt("KD_BATTLE_TYPE"))
            {
                case (int)BattleType.Normal:
                    CollectData(DataAnalysisType.NormalBattle, data);
                    break;
                case (int)BattleType.Elite:
                    CollectData(DataAnalysisType.EliteBattle, data);
                    break;
                case (int)BattleType.Activity:
                    CollectData(DataAnalysisType.ActivityBattle, data);
                    break;
            }
        }
    }
    #endregion

    #region ExternAPI

    #region BuyEnergy[0]:times  BuyEnergy[1]:Cost
    /// <summary>
    /// Index 0 counts purchases and index 1 sums their cost; both are reset together after
    /// reporting.
    /// </summary>
    private int[] m_BuyEnergy = new int[2];
    public void CollectBuyEnergyTimes()
    {
        m_BuyEnergy[0]++;
    }
    public void CollectBuyEnergyCost(int cost)
    {
        m_BuyEnergy[1] += cost;
    }
    public void CollectData_BuyEnergy()
    {
        // Sends nothing while no purchase was counted. Otherwise it reports through both the proxy
        // and Analytics, e.g. two buys costing 50 and 100 send times "2" and coatGold "150", then
        // zeroes both slots.
        if (m_BuyEnergy[0] != 0)
        {
            ExternAPIProxy.LogEvent_ID4(m_BuyEnergy[0].ToString(), m_BuyEnergy[1].ToString());

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("times", m_BuyEnergy[0].ToString());
            dict.Add("coatGold", m_BuyEnergy[1].ToString());
            Analytics.Event("BuyEnergy", dict);

            m_BuyEnergy[0] = 0;
            m_BuyEnergy[1] = 0;
        }
    }
    #endregion

    /// <summary>
    /// Incremented per revive and sent and reset by the BattleRevive case in CollectData.
    /// </summary>
    private int m_BattleReviveTimes;
    public void CollectBattleReviveTimes()
    {
        m_BattleReviveTimes++;
    }

    #region PVP
    private string m_NormalpvpTarget = string.Empty;
    /// <summary>
    /// Chooses between the NormalPVP and StrengthenPVP events when the result is reported, and
    /// keeps its value until CollectPVPFlag is called again.
    /// </summary>
    private bool isStrengthenPVPBattle = false;

    public void CollectPVPTarget(int id)
    {
        m_NormalpvpTarget = id.ToString();
    }
    public void CollectPVPFlag(bool flag)
    {
        isStrengthenPVPBattle = flag;
    }
    /// <summary>
    /// Pairs the stored target with the result and routes by the flag. The target is never cleared,
    /// so without a fresh CollectPVPTarget call the previous opponent is reported, or an empty
    /// string before the first.
    /// </summary>
    public void CollectData_NormalPVP(string result)
    {
        string[] args = new string[2];
        args[0] = m_NormalpvpTarget;
        args[1] = result;

        if (!isStrengthenPVPBattle)
            CollectData(DataAnalysisType.NormalPVP, args);
        else
            CollectData(DataAnalysisType.StrengthenPVP, args);
    }

    /// <summary>
    /// Counts PvP token purchases; sent and zeroed by the BuyPVPCoin case.
    /// </summary>
    private int m_pvpBuyToken = 0;
    public void CollectPVPBuyToken()
    {
        m_pvpBuyToken++;
    }

    /// <summary>
    /// Two refresh counters selected by isTotalWin: index 0 for true, 1 for false.
    /// </summary>
    private int[] m_pvpRefreshTimes = new int[2];
    public void CollectPVPRefreshTimes(bool isTotalWin)
    {
        if (isTotalWin)
            m_pvpRefreshTimes[0]++;
        else
            m_pvpRefreshTimes[1]++;
    }

    #endregion

    #region BeachHeadConquer & Freedom
    /// <summary>
    /// Slot 0 holds the target from CollectConquerTarget and slot 1 the latest result; the target
    /// stays until replaced.
    /// </summary>
    private string[] m_conquerArgs = new string[2];

    public void CollectConquerTarget(int id)
    {
        m_conquerArgs[0] = id.ToString();
    }

    /// <summary>
    /// args needs at least one entry holding the result; reachable through the BeachHeadConquer
    /// case or called directly.
    /// </summary>
    public void CollectData_ConquerBattle(string[] args)
    {
        m_conquerArgs[1] = args[0];

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("cid", m_conquerArgs[0]);
        dict.Add("result", m_conquerArgs[1]);
        Analytics.Event("BeachHeadConquer", dict);
    }

    /// <summary>
    /// Slot 0 holds the boss from CollectFreedomBattleBoss and slot 1 the latest result, in the
    /// same layout as the conquer arguments.
    /// </summary>
    private string[] m_resistenceArgs = new string[2];
    public void CollectFreedomBattleBoss(int id)
    {
        m_resistenceArgs[0] = id.ToString();
    }

    public void CollectData_FreedomBattle(string[] args)
    {
        m_resistenceArgs[1] = args[0];

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("cid", m_resistenceArgs[0]);
        dict.Add("result", m_resistenceArgs[1]);
        Analytics.Event("BeachHeadFreedom", dict);
    }
    #endregion

    #region CardLevelup
    private string[] m_CardLevelupArgs = new string[4];// Main:Meterial:Money:UpLevel
    /// <summary>
    /// Material cards as a multiset: the key is the card ID and the value how many copies are
    /// selected.
    /// </summary>
    private Dictionary<int, int> m_LevelupMaterialList = new Dictionary<int, int>();

    public void CollectCardLevelupMain(int id)
    {
        m_CardLevelupArgs[0] = id.ToString();
    }
    public void ClearCardLevelupMaterialList()
    {
        m_CardLevelupArgs[1] = string.Empty;
        m_LevelupMaterialList.Clear();
    }
    /// <summary>
    /// Adding increments the count or inserts 1; removing decrements and drops the entry instead of
    /// reaching zero, and ignores IDs not present. E.g. add 7, add 7, remove 7 leaves {7:1}. The
    /// default ID 0 is counted like any other.
    /// </summary>
    public void CollectCardLevelupMaterial(int card_id = 0, bool isAdd = true)
    {
        if (isAdd)
        {
            if (m_LevelupMaterialList.ContainsKey(card_id))
                m_LevelupMaterialList[card_id]++;
            else
                m_LevelupMaterialList.Add(card_id, 1);
        }
        else
        {
            if (m_LevelupMaterialList.ContainsKey(card_id))
            {
                if (m_LevelupMaterialList[card_id] > 1)
                    m_LevelupMaterialList[card_id]--;
                else
                    m_LevelupMaterialList.Remove(card_id);
            }
        }
    }

    public void CollectCardLevelupPrice_UpLevel(int money, int level)
    {
        m_CardLevelupArgs[2] = money.ToString();
        m_CardLevelupArgs[3] = level.ToString();
    }

    /// <summary>
    /// Rebuilds the material text each time as id:count pairs with a trailing colon, in the
    /// dictionary's enumeration order; e.g. {7:2, 9:1} gives "7:2:9:1:". The list and other slots
    /// are not cleared here, so callers clear them before the next level-up.
    /// </summary>
    public void CollectData_CardLevelup()
    {
        m_CardLevelupArgs[1] = string.Empty;

        foreach (var item in m_LevelupMaterialList)
            m_CardLevelupArgs[1] += item.Key + ":" + item.Value + ":";

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("main", m_CardLevelupArgs[0]);
        dict.Add("costCard", m_CardLevelupArgs[1]);
        dict.Add("costSilver", m_CardLevelupArgs[2]);
        dict.Add("upLevel", m_CardLevelupArgs[3]);
        Analytics.Event("LevelupCard", dict);
    }
    #endregion

    #region CardTransfrom
    private string[] m_CardTransfromArgs = new string[4];// Main:costCard:costItem:newCard

    public void CollectCardTransfromMain(int id)
    {
        m_CardTransfromArgs[0] = id.ToString();
    }
    public void ClearCardTransfromMaterialList()
    {
        m_CardTransfromArgs[1] = string.Empty;
        m_CardTransfromArgs[2] = string.Empty;
    }
    public void CollectCardTransfromMaterial(int id)
    {
        // Appends rather than replaces, e.g. 12 then 15 give "12:15:". The slot starts as null,
        // and C# concatenation treats null as empty, so the first append works before any clear.
        m_CardTransfromArgs[1] += id.ToString() + ":";
    }
    public void CollectCardTransfromItem(int id)
    {
        m_CardTransfromArgs[2] += id.ToString() + ":";
    }
    #endregion

    #region SellCard
    /// <summary>
    /// Cards chosen for sale as a multiset of card ID to copy count, with the same add and remove
    /// rules as the level-up materials.
    /// </summary>
    private Dictionary<int, int> m_SellCardList = new Dictionary<int, int>();
    public void ClearSellCardList()
    {
        m_SellCardList.Clear();
    }
    public void CollectSellCardID(int card_id = 0, bool isAdd = true)
    {
        if (isAdd)
        {
            if (m_SellCardList.ContainsKey(card_id))
                m_SellCardList[card_id]++;
            else
                m_SellCardList.Add(card_id, 1);
        }
        else
        {
            if (m_SellCardList.ContainsKey(card_id))
            {
                if (m_SellCardList[card_id] > 1)
                    m_SellCardList[card_id]--;
                else
                    m_SellCardList.Remove(card_id);
            }
        }
    }

    /// <summary>
    /// Reports id:count pairs with a trailing colon and then clears the list, so each sale is
    /// reported once; an empty list sends an empty string.
    /// </summary>
    public void CollData_SellCard()
    {
        string sellCards = string.Empty;

        foreach (var item in m_SellCardList)
            sellCards += item.Key + ":" + item.Value + ":";

        Analytics.Event("SellCard", sellCards);
        ClearSellCardList();
    }
    #endregion

    #region InviteFriend
    public void CollectInviteFriendAfterBattle(int player_id)
    {
        // 0 is the cleared state; a pending invite is any other stored ID.
        PlayerPrefs.SetInt("KD_INVITE_FRIEND_AFTER_BATTLE", player_id);
    }
    /// <summary>
    /// Fires the proxy event only when the stored invite matches player_id, then stores 0 so the
    /// same invite is not counted twice. player_id must parse as an int or int.Parse throws, and a
    /// player ID of 0 is treated as nothing pending.
    /// </summary>
    public void CollectData_InviteFriendAfterBattle(string player_id)
    {
        if (!PlayerPrefs.HasKey("KD_INVITE_FRIEND_AFTER_BATTLE"))
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_AFTER_BATTLE") == 0)
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_AFTER_BATTLE") == int.Parse(player_id))
        {
            ExternAPIProxy.LogEvent_ID19();
            PlayerPrefs.SetInt("KD_INVITE_FRIEND_AFTER_BATTLE", 0);
        }
    }

    public void CollectInviteFriendByID(int player_id)
    {
        PlayerPrefs.SetInt("KD_INVITE_FRIEND_BY_ID", player_id);
    }
    /// <summary>
    /// Same matching and clearing as the after-battle invite, on its own key.
    /// </summary>
    public void CollectData_InviteFriendByID(string player_id)
    {
        if (!PlayerPrefs.HasKey("KD_INVITE_FRIEND_BY_ID"))
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_BY_ID") == 0)
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_BY_ID") == int.Parse(player_id))
        {
            ExternAPIProxy.LogEvent_ID20();
            PlayerPrefs.SetInt("KD_INVITE_FRIEND_BY_ID", 0);
        }
    }

    public void CollectInviteFriendByList(int player_id)
    {
        PlayerPrefs.SetInt("KD_INVITE_FRIEND_BY_LIST", player_id);
    }
    /// <summary>
    /// Same matching and clearing as the after-battle invite, on its own key.
    /// </summary>
    public void CollectData_InviteFriendByList(string player_id)
    {
        if (!PlayerPrefs.HasKey("KD_INVITE_FRIEND_BY_LIST"))
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_BY_LIST") == 0)
            return;
        if (PlayerPrefs.GetInt("KD_INVITE_FRIEND_BY_LIST") == int.Parse(player_id))
        {
            ExternAPIProxy.LogEvent_ID21();
            PlayerPrefs.SetInt("KD_INVITE_FRIEND_BY_LIST", 0);
        }
    }
    #endregion

    #region RechargeGold
    public void CollectRechangeMoneyID(int id)
    {
        PlayerPrefs.SetInt("KD_RECHANGE_MONEY_ID", id);
    }
    public void CollcetData_RechangeMoney()
    {
        // Returns early when no recharge is pending, meaning the key is missing or 0.
        if (!PlayerPrefs.HasKey("KD_RECHANGE_MONEY_ID"))
            return;
        if (PlayerPrefs.GetInt("KD_RECHANGE_MONEY_ID") == 0)
            return;

        // IDs outside 1 to 7 keep this default; e.g. stored ID 3 sends "68".
        string price = "6";

		switch (PlayerPrefs.GetInt("KD_RECHANGE_MONEY_ID"))
        {
            case 1:
                price = "6";
                break;
            case 2:
                price = "30";
                break;
            case 3:
                price = "68";
                break;
            case 4:
                price = "153";
                break;
            case 5:
                price = "278";
                break;
            case 6:
                price = "388";
                break;
            case 7:
                price = "648";
                break;
        }

        Analytics.Event("RechargeGold", price);
        // Clearing to 0 makes one recharge report once.
        PlayerPrefs.SetInt("KD_RECHANGE_MONEY_ID", 0);
    }
    #endregion

    #region ReadMail
    private string[] m_ReadMailReward = new string[4];
    public void CollectReadMailReward(string[] reward)
    {
        // Keeps the caller's array itself; the ReadMail case reads indices 0 to 3 as item, gold,
        // silver and card ID, so it needs at least four entries.
        m_ReadMailReward = reward;
    }
    #endregion

    #region ReadHelp
    /// <summary>
    /// Counts help reads; sent and zeroed by the ReadHelp case.
    /// </summary>
    private int m_ReadHelpTimes = 0;
    public void CollectReadHelpTimes()
    {
        m_ReadHelpTimes++;
    }
    #endregion

    #region LoginUser
    public void CollectLoginUser(string userid, string lv, string plantform)
    {
        // Passes Gender.Unknown and 0 for the fields not collected here, then sets the level
        // separately.
        Umeng.GA.SetUserInfo(userid, Umeng.GA.Gender.Unknown, 0, plantform);
        Umeng.GA.SetUserLevel(lv);
    }
    #endregion

    #endregion
}


#endregion
