/*
 * Applies server pushes to the client. Each public method takes one already-decoded message, or a
 * plain value, and writes it into the main player's property objects. It reaches that player
 * through Globals.Instance.PlayerManager.GetMainPlayer() and fetches it again on each call rather
 * than caching it. The screens then learn of the change either through player.SetNotifyInfo
 * observer flags or through direct calls on the GUIListener screens, most of them null-checked
 * first. Login ends in LGWNoCharRet, which leads to role selection, or in SysEnterGameCharInfo,
 * which calls ParseCharDetailInfo to build the full player state from one snapshot. Later handlers
 * change single fields. Several of them compare the new value with the cached one before
 * overwriting it, so they can show a gain popup.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using ProjectM;
using myth;

namespace ProjectM
{
    //处理网络部分的逻辑
    public class NetReceiver
    {
        /// <summary>
        /// The one shared receiver. The static constructor sets it once, and every caller reaches
        /// it through Instance.
        /// </summary>
        private static readonly NetReceiver instance;

        /// <summary>
        /// Private so that no other code can create a second receiver; Instance is the only way to
        /// get one.
        /// </summary>
        private NetReceiver() { }
        /// <summary>
        /// The runtime runs a static constructor once, before the first use of the type, so
        /// instance is set before Instance can return it.
        /// </summary>
        static NetReceiver() {
            instance = new NetReceiver();
        }
        /// <summary>
        /// Returns the single receiver. NetReceiver.Instance.EnterStage in ParseCharDetailInfo goes
        /// through this accessor as well.
        /// </summary>
        public static NetReceiver Instance
        {
            get { return NetReceiver.instance; }
        }

        //----------------------------- 网络模块 (心跳相关) ------------------------
        #region NetModule

        public void CreateCharError()
        {
            // If the role selection screen is not open, the name-taken reply is dropped and
            // nothing else happens.
            if (Globals.Instance.GUIListener.selectRoleUI != null)
                Globals.Instance.GUIListener.selectRoleUI.OnNameTaken();
        }

        //没有角色
        public void LGWNoCharRet()
        {
            // Taken when the account has no role yet. It hides the login screen, shows role
            // selection, hides the reconnect prompt and sets the connection flag.
            Utility.DebugLog("LGWNoCharRet");
            // The login root is switched off through the active flag, and again with
            // SetActiveRecursively(false) after the loading panel is hidden, so its child objects
            // go inactive as well.
            Globals.Instance.GUIListener.loginUI.gameObject.active = false;
            Globals.Instance.GUIListener.loginUI.showOffPanelLoading();
            Globals.Instance.GUIListener.loginUI.gameObject.SetActiveRecursively(false);
            // Role selection is shown before the reconnect prompt is hidden, the same order
            // SysEnterGameCharInfo uses when it hides role selection.
            Globals.Instance.GUIListener.OnSelectRoleUIShow(true);
            Globals.Instance.GUIListener.OnReconnectUIShow(false);
            // ServerIsConnect gets the same value that ParseCharDetailInfo sets at its end, so
            // both login outcomes leave the flag in one state.
            Globals.Instance.ServerIsConnect = 2;
        }
        //检查服务器是否连接已经掉线
        public void ServerDisconnect()
        {
            Utility.DebugLog("Server Disconnect");
            // The receiver only logs here; the disconnect itself is left to
            // Globals.ServerDisconnect.
            Globals.Instance.ServerDisconnect();
        }
        #endregion

        //----------------------------- 系统模块 (战斗状态，角色属性操作) ------------------------
        #region PropertyModule
        public void SysEnterStage(StageStateProto stageState)
        {
        }

        //存储角色信息
        public void SysEnterGameCharInfo(EnterGameCharProto info)
        {
            // Login succeeded with an existing role. The login panels and loading panel are
            // cleared and the login object is deactivated before any player data is parsed.
            Globals.Instance.GUIListener.loginUI.loginSuccessRemovePanelLogin();
            Globals.Instance.GUIListener.loginUI.showOffPanelLoading();
            Globals.Instance.GUIListener.loginUI.gameObject.active = false;
            Globals.Instance.GUIListener.loginUI.gameObject.SetActiveRecursively(false);
            // The icon manager is loaded before ParseCharDetailInfo, which goes on to open screens
            // such as the main page or the battle scene.
            Globals.Instance.LoadIconManager();
            Globals.Instance.GUIListener.OnSelectRoleUIShow(false);
            Globals.Instance.GUIListener.OnReconnectUIShow(false);
            Utility.DebugLog("################# EnterGameCharInfo");
            // Fills every property block of the main player from the snapshot and then opens the
            // right screen.
            ParseCharDetailInfo(info);
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            // Runs after ParseCharDetailInfo because it passes the main property, and at that
            // point the id, name, level and the other fields have just been filled from the
            // snapshot.
            LoginUI.submitLoginGameRole(player.m_property.m_mainPro);
        }

        public void SetVipData(VipProto data)
        {
            // Replaces the VIP data and then calls the GUI refresh directly, with no observer
            // flag.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.SetVipData(data);
            Globals.Instance.GUIListener.OnUpdateVipData();
        }

        /// <summary>
        /// Builds the whole local player state from the enter-game snapshot. It copies the scalar
        /// fields first, then the optional blocks, then the PvP fields. After that it decides
        /// between the main page and the battle scene, and sets up the new-player guide or the
        /// sign-in prompts. SysEnterGameCharInfo calls it once per login.
        /// </summary>
        public void ParseCharDetailInfo(EnterGameCharProto info)
        {
            Utility.DebugLogWarning(">>>>>>> ParseCharDetailInfo");
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            // These scalar fields are copied without checks, so every snapshot overwrites them.
            mainPro.m_id = info.cid;
            mainPro.m_name = info.name;
            mainPro.m_gold1 = info.gold1;
            mainPro.m_gold2 = info.gold2;
            mainPro.m_silver = info.silver;
            mainPro.m_energy = info.energy;
            mainPro.m_level = info.lv;
            mainPro.m_exp = info.exp;
            mainPro.m_vipGift = info.vipGift;

            mainPro.m_GoldExchangeCount = info.goldExchangeCount;
            mainPro.m_LastGoldExchangeDay = info.lastGoldExchangeDay;
            // The empty-string concatenation turns the numeric id and level into strings for the
            // analytics call.
            Globals.Instance.DataAnalysisManager.CollectLoginUser("" + info.cid, "" + info.lv, Globals.Instance.platform);
            // Sets the count and last day of energy purchases. BuyEnergy later updates this same
            // pair.
            mainPro.m_EnergyInfo.count = info.buyEnergyCount;
            mainPro.m_EnergyInfo.lastDay = info.lastBuyEnergyDay;
            Utility.DebugLog("cid:" + info.cid);
            // Each block below is optional. A null block skips its setter, so whatever that
            // property already held stays as it was.
            if (info.cards != null)
            {
                // Goes through SetCardsData, which looks up the main player again and calls
                // InitData on the card property.
                SetCardsData(info.cards);
            }
            if (info.items != null)
            {
                mainPro.SetItemData(info.items);
            }
            if (info.stages != null)
            {
                mainPro.SetStageData(info.stages);
            }
            if (info.sandbox != null)
            {
                mainPro.SetSandboxData(info.sandbox);
            }
            if (info.vip != null)
            {
                mainPro.SetVipData(info.vip);
            }
            if (info.contSign != null)
            {
                mainPro.InitContSign(info.contSign);
            }
            if (info.equips != null)
            {
                SetEquipsData(info.equips);
            }
            //滩头阵地
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // The beach-head blocks follow the same null rule. SetWallInfo, SetBarrackInfo and the
            // other setters further down reload the same blocks later and also open their screens.
            if (info.training != null)
            {
                beachPro.InitTraining(info.training);
            }
            if (info.barrack != null)
            {
                beachPro.InitBarrackInfo(info.barrack);
            }
            if (info.ordnance != null)
            {
                beachPro.InitOrdnanceInfo(info.ordnance);
            }
            if (info.council != null)
            {
                beachPro.InitCouncilInfo(info.council);
            }
            if (info.mine != null)
            {
                beachPro.InitMineInfo(info.mine);
            }
            //任务系统
            PlayerPropertyQuest questPro = player.m_property.m_QuestPro;
            if (info.quests != null)
            {
                questPro.InitQuest(info.quests);
            }

            // The PvP property is fetched even when the target list is null, because the token,
            // rank and refresh fields below are always written.
            PlayerPropertyPvp pvp = player.m_property.m_PvpPro;
            if (info.hegemonyTargets != null)
            {
                pvp.Init(info.hegemonyTargets);
            }

            pvp.m_Token = info.token;
            Utility.DebugLog("Token:" + info.token);
            pvp.m_RankExp = info.rankExp;
            pvp.m_RankLevel = info.rankLv;
            pvp.m_MaxPower = info.maxPower;
            pvp.m_RefreshHegemonyCount = info.refreshHegemonyCount;
            pvp.m_LastRefreshHegemonyDay = info.lastRefreshHegemonyDay;
            Utility.DebugLog("refreshHegemonyCount:" + info.refreshHegemonyCount);
            // Only the last-pay day is set here. PvpGetpay later records the full payout through
            // SetGetPayInfo.
            pvp.m_GetPayInfo.m_LastHegemonyPayDay = info.lastHegemonyPayDay;

            // Sets the server clock from the snapshot. UpdateRealTime refreshes the same field on
            // each later time push.
            mainPro.CurTimeMillisecond = info.currentTime;

            // Sound settings are read from PlayerPrefs before any screen opens, so the music
            // chosen by the screens below follows the saved switch.
            ReadSoundData();

            // A null stage state means the player is not in a stage. Otherwise the battle scene is
            // restored through EnterStage.
            if (info.stageState == null)
            {
                Globals.Instance.GUIListener.OnBattleSceneUIShow(false);
                // The main UI is entered here only when the guide step is 0. With a non-zero step
                // and no stage, this method opens no main page, and the guide UI below is shown
                // instead.
                if (info.guideStep == 0)
                {
                    bool bAddRes = true;
                    if (info.guideStep != 0) bAddRes = false;
                    // The guide step is 0 inside this branch, so bAddRes stays true and the flag
                    // passed to OnFirstMainPageShow is false.
                    Globals.Instance.GUIListener.EnterMainUI(bAddRes);
                    Globals.Instance.GUIListener.OnFirstMainPageShow(UIMainPage.MainPageType.MPT_MainPage, info.guideStep != 0);
                }

            }
            else
            {
                // Enters the battle scene and switches to the battle sound, as a live stage push
                // would.
                NetReceiver.Instance.EnterStage(info.stageState);
            }
            //新手引导步骤判断
            if (info.guideStep != 0)
            {
                // The step is stored before the guide UI opens, so the guide screens read the step
                // the server sent.
                mainPro.m_NewGuideStep = info.guideStep;
                Globals.Instance.GUIListener.OnNewGuideUIShow(true);

                // Only step 18 is shifted before it reaches the guide UI. For example, 18 becomes
                // 19, while 5 stays 5.
                int showStep = -1;
                /*担心出现索引为19的，客户端在初始化时对步骤进行转化*/
                if (info.guideStep == 18)
                {
                    showStep = info.guideStep + 1;
                }
                else
                {
                    showStep = info.guideStep;
                }
                // Init gets the shifted step, but m_NewGuideStep above keeps the raw server value.
                Globals.Instance.GUIListener.newGuideUI.Init(showStep);
                // The inNewGuide flag follows the server step: true for any non-zero step, false
                // otherwise.
                Globals.Instance.GUIListener.inNewGuide = true;
                Utility.DebugLog("EnterGame step:" + info.guideStep);
            }
            else
            {
                Globals.Instance.GUIListener.inNewGuide = false;
                // Sign-in prompts appear only outside a stage, and only when the snapshot carried
                // sign-in data.
                if (info.stageState == null && info.contSign != null)
                {
                    // A pending cumulative reward takes priority, and in that case the consecutive
                    // sign-in check is skipped.
                    if (info.contSign.cumulativeRewardNum > 0)
                    {
                        Utility.DebugLog("days:" + info.contSign.cumulativeNum + " | RewardNum:" + info.contSign.cumulativeRewardNum);
                        Globals.Instance.GUIListener.OnAccumulateLoginUIShow();
                    }
                    else
                    {
                        // Checks one receive bit for each consecutive day. With 3 days and flag
                        // 0b011, bit 2 is clear, so the sign panel opens. With flag 0b111 nothing
                        // opens. With 0 days the loop does not run and nothing opens.
                        int len = info.contSign.consecutiveNum;
                        bool bAllReceived = true;
                        for (int i = 0; i < len; i++)
                        {
                            // Bit i of the receive flag marks day i as received. Any clear bit in
                            // the range is enough to end the loop early.
                            if ((info.contSign.consecutiveReceiveFlag & (1 << i)) == 0)
                            {
                                bAllReceived = false;
                                break;
                            }
                        }
                        if (!bAllReceived)
                        {
                            // Opens the sign panel by simulating its button click.
                            Globals.Instance.GUIListener.funcBtnUI.OnSignBtnClick();
                        }
                    }
                }
            }
            // Set last, after all state is filled and the screens are chosen.
            Globals.Instance.ServerIsConnect = 2;
        }

        public void GoldExchange(CountChangeProto info)
        {
            // Applies a gold-exchange result by replacing the count and last day, the same pair
            // ParseCharDetailInfo loads at login.
            Debug.Log("goldechange");
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();

            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.m_GoldExchangeCount = info.count;
            mainPro.m_LastGoldExchangeDay = info.lastday;
            // The success animation runs as a coroutine hosted on the golden-hand screen itself,
            // so it plays only while that screen's object is active.
            Globals.Instance.GUIListener.goldenHandUI.StartCoroutine(Globals.Instance.GUIListener.goldenHandUI.showSuccess());
        }

        //缓存角色卡片信息
        public void SetCardsData(CardsProto info)
        {
            // Replaces the card property from a full card list. ParseCharDetailInfo calls it at
            // login.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            cardPro.InitData(info);
        }

        //缓存角色装备信息
        public void SetEquipsData(EquipsProto info)
        {
            // Replaces the equipment property from a full list. The login snapshot calls it when
            // the block is present.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyEquip equipPro = player.m_property.m_EquipPro;
            equipPro.InitData(info);
        }

        //定时刷新服务器时间
        public void UpdateRealTime(long time)
        {
            // Server time push. It overwrites the clock that ParseCharDetailInfo first set.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            player.m_property.m_mainPro.CurTimeMillisecond = time;
        }
        #endregion

        #region CardsModule

        /// <summary>
        /// The three battle handlers forward the message to the battle scene screen without
        /// touching player state, and without checking whether that screen exists.
        /// </summary>
        public void ActBattleStartSkill(StartSkillProto ss)
        {
            Globals.Instance.GUIListener.battleSceneUI.ActBattleStartSkill(ss);
        }
        public void ActBattleBeAttack(BeEffectProto ss)
        {
            Globals.Instance.GUIListener.battleSceneUI.ActBeAttack(ss);
        }
        public void ActBattleBeCure(BeEffectProto ss)
        {
            Globals.Instance.GUIListener.battleSceneUI.ActBeCure(ss);
        }

        //推送新卡片
        public void CardAdd(CardProto info)
        {
            // Adds the card to the card property. No observer is notified here, unlike CardRemove
            // below.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            cardPro.AddCard(info);
        }

        //推送卡片被移除
        public void CardRemove(int id)
        {
            // Removes the card and then flags the card bag screen, so an open bag redraws without
            // the removed card.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            cardPro.RemoveCard(id);
            player.SetNotifyInfo(true, ObserverType.OT_CardBagUI);
        }

        public void CardLevelExpChange(CardLevelExperienceProto info)
        {
            // The level-up screen hears of the new level and experience before the card property
            // is updated. Both read their values from the same message.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            CardLevelupUI lvlup = Globals.Instance.GUIListener.cardLvlup;
            // Skipped when the level-up screen is closed, but the card property is still updated.
            if (null != lvlup)
            {
                lvlup.NotifyLevelExpChange(info.cardInstId, info.level, info.experience);
            }
            cardPro.CardLevelExpChange(info);
            Utility.DebugLog("after level:" + info.level + " exp:" + info.experience);
        }

        //角色卡片转换
        public void CardTransform(VariableValueProto info)
        {
            // Replaces the card through the card property, logs the card id for analytics and then
            // flags the transform observer.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            cardPro.CardTransform(info.id, (int)info.value);
            string[] content = { "" + info.id };
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.TransCard, content);
            player.SetNotifyInfo(true, ObserverType.OT_CardTransform);
        }

        //开始进入战斗场景
        public void EnterStage(StageStateProto info)
        {
            // Opens the battle scene, shows its UI with the stage state and then switches the
            // sound. ParseCharDetailInfo also calls this to resume a stage at login.
            Globals.Instance.GUIListener.EnterBattleScene();
            Globals.Instance.GUIListener.OnBattleSceneUIShow(true);
            Globals.Instance.GUIListener.battleSceneUI.OnShow(info, false);
            Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.BattleSound);
        }

        public void LeaveStage(StageLeaveProto info)
        {
            // Which path runs depends on whether the battle result screen exists. With it, the
            // client leaves right away. Without it, the leave data is parked on the battle scene
            // screen.
            if (Globals.Instance.GUIListener.battleResultUI != null)
            {
                //寇岛接受采集成功
                if (info.stageType == 2)
                {
                    // For stage type 2, the client answers with an item request for the stage
                    // instead of going back to the battle list.
                    NetSender.Instance.SendNormalActGetItemCmd(info.stageId, true);
                }
                else
                {
                    // For every other stage type, the client goes back to the main UI and reopens
                    // the battle list at the stage it left.
                    Globals.Instance.GUIListener.EnterMainUI(false);
                    Globals.Instance.GUIListener.OnBattleUIShow(false, false, 0);
                    Globals.Instance.GUIListener.battleUI.BackToBattleUIFromStage(info.stageId, info.stageType);
                }
                // The main page music starts on both result-screen paths.
                Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.MainPageSound);

            }
            else
            {
                BattleSceneUI battleSceneUI = Globals.Instance.GUIListener.battleSceneUI;
                if (battleSceneUI != null)
                {
                    // The stage type and id are kept on the battle scene screen so that it can
                    // leave later. If that screen is also gone, only the battle music stops.
                    battleSceneUI.m_iLeaveStageType = info.stageType;
                    battleSceneUI.m_StageID = info.stageId;
                }
                Globals.Instance.SoundManager.StopBattleMusic();
            }
        }

        public void StageRevive()
        {
            // Passes a revive to the battle scene screen if it exists; otherwise the message is
            // ignored.
            BattleSceneUI battleSceneUI = Globals.Instance.GUIListener.battleSceneUI;
            if (battleSceneUI != null)
            {
                battleSceneUI.StageRevive();
            }
        }
        #endregion

        #region PropertyModule
        //角色关卡改变
        public void NormalStageIDChange(IntValueProto info)
        {
            // Only the current normal stage id is written, and no observer is notified.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.m_StageInfo.currentNormalStageID = info.value;
        }
        //角色行动力改变
        public void EnergyChange(int val)
        {
            // Energy push. It compares the new value with the cached one before overwriting.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            // A gain shows a popup with the difference. For example, cached 10 and new 15 shows
            // "+5". A drop or no change shows nothing.
            if (val - mainPro.m_energy > 0)
            {
                string s = Globals.Instance.LangManager.GetString(25) + "+" + (val - mainPro.m_energy);
                Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, s);
            }
            // Written after the comparison. Assigning first would make the difference 0 and hide
            // every gain popup.
            mainPro.m_energy = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
            // The battle list is refreshed when that screen is open, in addition to the observer
            // flag.
            if (Globals.Instance.GUIListener.battleUI != null)
            {
                Globals.Instance.GUIListener.battleUI.RefreshBattleList();
            }
        }

        public void TokenChange(int token)
        {
            // Sets the token and flags both the main info and the PvP screen, the PvP screen with
            // sub-code 2.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvpPro = player.m_property.m_PvpPro;
            pvpPro.m_Token = token;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
            player.SetNotifyInfo(true, ObserverType.OT_PVPUI, 2);
        }
        //角色经验改变
        public void ExperienceChange(int val)
        {
            // Sets experience without any popup and flags the main info.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.m_exp = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        //角色金币改变
        public void SilverChange(int val)
        {
            // Silver push. Outside PvP a gain shows a popup and plays a sound. Inside PvP the gain
            // is held back for the PvP result.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;

            // The battle manager's PvP flag decides where a gain is reported.
            if (!Globals.Instance.BattleManager.isInPVP)
            {
                if (val - mainPro.m_silver > 0)
                {
                    string s = Globals.Instance.LangManager.GetString(23) + "+" + (val - mainPro.m_silver);
                    Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, s);
                    Globals.Instance.SoundManager.PlayAudio("GetCoins");
                }
            }
            /* 竞技场获得的铜币放到发送时显示 */
            else
            {
                if (val - mainPro.m_silver > 0)
                {
                    // The gain overwrites m_PVPSilverIncomes and is not added to it. For example,
                    // cached 100 and new 160 store 60.
                    Globals.Instance.BattleManager.m_PVPSilverIncomes = (int)(val - mainPro.m_silver);
                    Globals.Instance.SoundManager.PlayAudio("GetCoins");
                }
            }
            // Overwritten only after both branches have used the old value to work out the gain.
            mainPro.m_silver = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        //角色RMB改变
        public void Gold1Change(int val)
        {
            // Gold1 push. A gain shows a recharge tip and a popup, logs a recharge event, plays a
            // sound and refreshes an open shop.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            // Only a positive difference counts as a recharge. A spend, where the new value is
            // lower, only updates the value and flags the main info.
            if (val - mainPro.m_gold1 > 0)
            {
                string s = Globals.Instance.LangManager.GetString(24) + "+" + (val - mainPro.m_gold1);
                string[] content = { "" + (val - mainPro.m_gold1) };
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.IAPTip, content);
                Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, s);
                // The analytics event carries no content array, just the event type.
                Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.RechargeGold, null);
                Globals.Instance.SoundManager.PlayAudio("GetCoins");
                if (Globals.Instance.GUIListener.shopUI != null)
                {
                    Globals.Instance.GUIListener.shopUI.RefreshRechargeUI();
                }
            }
            mainPro.m_gold1 = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        //角色紫晶改变
        public void Gold2Change(int val)
        {
            // Gold2 push. A gain gets a popup and a sound, but no tip, analytics event or shop
            // refresh.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            if (val - mainPro.m_gold2 > 0)
            {
                string s = Globals.Instance.LangManager.GetString(24) + "+" + (val - mainPro.m_gold2);
                Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, s);
                Globals.Instance.SoundManager.PlayAudio("GetCoins");
            }
            mainPro.m_gold2 = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        //角色升级
        public void LevelupChange(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.m_level = val;
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        //角色沙盘变化
        public void SandboxChange(SandboxProto info)
        {
            // Replaces the sandbox data and flags both the main page and the card bag.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainPro = player.m_property.m_mainPro;
            mainPro.SetSandboxData(info);
            player.SetNotifyInfo(true, ObserverType.OT_MainPage);
            player.SetNotifyInfo(true, ObserverType.OT_CardBagUI);

            UIMainPage mainpage = Globals.Instance.GUIListener.mainPageUI;
            // If a leader pick was in progress on the main page, the flag is cleared, the card bag
            // is destroyed and the main page shows again.
            if (null != mainpage && mainpage.isSelectLeader)
            {
                mainpage.isSelectLeader = false;
                Globals.Instance.GUIListener.OnDestroyCardBagUI();
                Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage);
            }
        }
        #endregion

        #region SocialSystem
        /// <summary>
        /// Loads the stranger list into the friend property without notifying any screen.
        /// </summary>
        public void InitStrangers(BriefPlayersProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            friendPro.InitStrangers(info);
        }
        /// <summary>
        /// Loads the relation list through InitRelation, again without an observer flag.
        /// </summary>
        public void InitFriend(BriefPlayersProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            friendPro.InitRelation(info);
        }
        public void AddConcerns(BriefPlayersProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Adds the concerns and flags the social screen with sub-code 1, the same sub-code the
            // other relation changes below use.
            friendPro.AddConcern(info);
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 1);
        }
        public void RemoveConcerns(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            friendPro.RemoveConcern(val);
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 1);
            // When the friend detail screen is open, the social screen is shown again after the
            // removal.
            FriendDetailUI fUI = Globals.Instance.GUIListener.friendDetailUI;
            if (null != fUI)
            {
                Globals.Instance.GUIListener.OnSocialUIShow(true);
            }
        }

        //自发现的己方成为好友
        public void BecomeFriend(BriefPlayerProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Moves the player into the friend list and flags the social screen with sub-code 1.
            friendPro.BecomeFriend(info);
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 1);
        }

        public void FriendOnLine(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Online and offline pushes only update the friend property. No screen is flagged
            // here.
            friendPro.FriendOnLine(val);
        }

        public void FriendOffLine(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            friendPro.FriendOffLine(val);
        }

        //自发现的己方成为关注
        public void BecomeConcern(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            friendPro.BecomeConcern(val);
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 1);
        }

        //角色体能cd改变
        public void FriendCooldown(VariableValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Passes the cooldown message through to the friend property.
            friendPro.FriendCooldown(info);
        }

        //推送角色领队卡片信息
        public void FriendLeaderCardChange(FriendLeaderCardChangeProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Updates the friend's leader card from the pushed message and notifies no screen.
            friendPro.FriendLeaderCardChange(info);
        }
        //推送角色等级信息
        public void FriendLevelChange(VariableValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // Passes id and value as a pair. The value is cast to int before it reaches the friend
            // property.
            friendPro.FriendLevelChange(info.id, (int)info.value);
        }


        //推送角色邮件
        public void NotifyMessage(NoteProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend friendPro = player.m_property.m_FriendPro;
            // The message is stored in the friend property, and no screen is notified here.
            friendPro.NotifyMessage(info);
        }

        #region Social RequestOPS
        public void AddConcernSuccess(int id)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            // Success and failure of an add-concern request use sub-codes 2 and 3 on the social
            // observer. The id argument is not read in either method.
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 2);
        }
        public void AddConcernFail(int id)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            player.SetNotifyInfo(true, ObserverType.OT_SocialUI, 3);
        }
        #endregion
        #endregion

        #region QuestSystem
        public void BigStageStatusChange(BigStageStatusChangeProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // Both big-stage handlers pass the push straight to the main property and flag no
            // screen.
            mainpro.BigStageStatusChange(info);
        }

        public void CurrentBigStageChange(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            mainpro.CurrentBigStageChange(val);
        }

        public void QuestFinished(int questid)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyQuest questpro = player.m_property.m_QuestPro;
            PlayerPropertyMain mainpropty = player.m_property.m_mainPro;
            // The quest is marked finished first. The analytics record then carries the quest id
            // and the player's level at that moment.
            questpro.QuestFinished(questid);
            string[] content = { "" + questid, "" + mainpropty.m_level };
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.FinishQuest, content);
            player.SetNotifyInfo(true, ObserverType.OT_QuestUI);
        }
        public void QuestSubmit(int questid)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyQuest questpro = player.m_property.m_QuestPro;
            // Submit and list additions each change the quest property and then flag the quest
            // screen.
            questpro.QuestSubmit(questid);
            player.SetNotifyInfo(true, ObserverType.OT_QuestUI);
        }
        public void AddQuestList(QuestsProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyQuest questpro = player.m_property.m_QuestPro;
            questpro.AddQuestList(info);
            player.SetNotifyInfo(true, ObserverType.OT_QuestUI);
        }
        #endregion

        #region ActivSystem
        public void ContSignReward(int day)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // Marks that day's consecutive reward as received and flags the activity screen with
            // sub-code 0.
            mainpro.m_ContSign.ContSignRewardReceive(day);
            player.SetNotifyInfo(true, ObserverType.OT_ActiveUI, 0);
        }
        //推送角色连续签到信息
        public void ContSignData(ContSignProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // Reloads the sign-in data with the same InitContSign call that login uses.
            mainpro.InitContSign(info);
        }
        //累计签到领取奖励
        public void AccumulateLoginReward()
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // The cumulative reward count is zeroed before the accumulate-login screen is told, so
            // a later check of the count finds nothing pending.
            mainpro.m_ContSign.m_CumulateRewardNum = 0;
            AccumulateLoginUI accumlogUI = Globals.Instance.GUIListener.accumulateLoginUI;
            if (null != accumlogUI)
            {
                accumlogUI.AccumulateLoginReward();
            }
        }
        //VIP豪华礼包领取状态
        public void VipGiftReceive(int val)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // Stores the VIP gift state, logs it for analytics and flags the activity screen with
            // sub-code 1.
            mainpro.m_vipGift = val;
            string[] content = { "" + val };
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.GetVIPGift, content);
            player.SetNotifyInfo(true, ObserverType.OT_ActiveUI, 1);
        }
        //限时活动列表
        public void NormalActivityList(NormalActivitiesProto info)
        {

            // Records the activity battle type for analytics before the activity list screen
            // opens.
            Globals.Instance.DataAnalysisManager.CollectBattleType(DataAnalysisManager.BattleType.Activity);
            Globals.Instance.GUIListener.OnActiveUIShow(info, true);
        }
        //限时活动列表
        public void NormalActivityItemList(NormalActivityItemsProto info)
        {
            // If the activity screen is open it is filled in place. If not, the main UI is entered
            // first and the activity screen is opened empty.
            ActiveUI activeUI = Globals.Instance.GUIListener.activeUI;
            if (null != activeUI)
            {
                activeUI.InitActivityItem(info);
            }
            else
            {
                Globals.Instance.GUIListener.EnterMainUI(false);
                Globals.Instance.GUIListener.OnActiveUIShow(null, false);
                // activeUI is read again from GUIListener, not from the null local above, so this
                // line uses whatever OnActiveUIShow put in place.
                Globals.Instance.GUIListener.activeUI.InitActivityItem(info);
            }
            // The item list is kept on GUIListener on both paths, whether the screen was open or
            // newly made.
            Globals.Instance.GUIListener.SaveTempNormalActivityItemsProto(info);
        }

        //限时活动已兑换成功
        public void NormalActivityGotten(VariableValueProto info)
        {
            ActiveUI activeUI = Globals.Instance.GUIListener.activeUI;
            if (null != activeUI)
            {
                // An exchange result is applied only when the activity screen is open; otherwise
                // it is ignored.
                activeUI.NormalActivityGotten(info.id, (int)info.value);
            }
        }

        //限时活动开放时间
        public void NormalActivityOperateTime(long time)
        {
            ActiveUI activeUI = Globals.Instance.GUIListener.activeUI;
            if (null != activeUI)
            {
                // The open time reaches the activity screen only while it exists.
                activeUI.UpdateOperateTime(time);
            }
        }
        #endregion

        #region ItemManagerSystem
        public void ItemNumChange(VariableValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // The count is stored first. Then the item's type from ItemManager decides which
            // screen to flag.
            mainpro.ItemNumChange(info.id, (int)info.value);
            ItemData itemdata = Globals.Instance.ItemManager.GetItemData(info.id);
            int type = itemdata.m_typeData.m_itemType;
            // Type 1 flags the item screen. Types 2 to 4 flag the equip-material screen and pass
            // the type as the sub-code. Any other type is stored without a notification.
            if (type == 1)
            {
                /* 刷新碎片包事件 */
                player.SetNotifyInfo(true, ObserverType.OT_ItemUI);
            }
            else if (type >= 2 && type <= 4)
            {
                /* 刷新装备合成物品 */
                player.SetNotifyInfo(true, ObserverType.OT_EquipMaterialUI, type);
            }
        }

        public void ItemCombined(int itemid)
        {
            // The combine result only refreshes an open single-card equip view. The item id is not
            // used.
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }
        #endregion



        #region OperateModule

        /// <summary>
        /// 购买体力成功
        /// </summary>
        public void BuyEnergy(CountChangeProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // The count and last day replace the stored pair. Each purchase is counted for
            // analytics, and the value-added service screen is flagged.
            mainpro.m_EnergyInfo.count = info.count;
            mainpro.m_EnergyInfo.lastDay = info.lastday;
            Globals.Instance.DataAnalysisManager.CollectBuyEnergyTimes();
            player.SetNotifyInfo(true, ObserverType.OT_AddValueServiceUI);
        }

        /// <summary>
        /// 购买背包道具成功
        /// </summary>
        public void BuyBagSlot(int slotnum)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // Stores the new slot total. No screen is notified.
            mainpro.m_BagSlotsNum = slotnum;
        }
        #endregion

        #region GambleModule
        public void CardDrawed(CardDrawedProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // The draw scene gets true while any guide step is active and false when the step is
            // 0.
            if (mainpro.m_NewGuideStep == 0)
            {
                Globals.Instance.GUIListener.OnDrawCardScene(info, false);
            }
            else
            {
                Globals.Instance.GUIListener.OnDrawCardScene(info, true);
            }
            // The main info and function buttons are disabled during the draw.
            // CardDrawActivitiesList turns them back on.
            Globals.Instance.GUIListener.SetEnableMainInfoUI(false);
            Globals.Instance.GUIListener.SetEnableFuncBtnUI(false);
        }

        public void ItemDrawed(CardDrawedProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            PlayerPropertyCard cardpro = player.m_property.m_CardPro;
            // Item draws always pass true, whatever the guide step.
            Globals.Instance.GUIListener.OnDrawItemScene(info, true);
            Globals.Instance.GUIListener.SetEnableMainInfoUI(false);
            Globals.Instance.GUIListener.SetEnableFuncBtnUI(false);
        }
        /// <summary>
        /// Cards the draw activities list.
        /// </summary>
        /// <param name='info'>
        /// Val. 改变协议
        /// </param>
        public void CardDrawActivitiesList(CardDrawActivitiesProto info)
        {
            // Re-enables the main info and function buttons before showing the draw list.
            Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
            Globals.Instance.GUIListener.SetEnableFuncBtnUI(true);
            Globals.Instance.GUIListener.OnDrawCardUIShow(info, false);
        }

        #endregion

        #region MailList
        public void MailNumInfo(MailNumProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMail mailpro = player.m_property.m_MailPro;
            // Stores the mail counts and writes the unread number onto the main info mail label
            // when that screen exists.
            mailpro.SetMailNumInfo(info);
            Utility.DebugLog("unread:" + info.unreadNum.ToString());
            if (Globals.Instance.GUIListener.mainInfoUI != null)
            {
                Globals.Instance.GUIListener.mainInfoUI.m_MailNum.text = info.unreadNum.ToString();
            }
            FuncBtn funcbtn = Globals.Instance.GUIListener.funcBtnUI;
            if (null != funcbtn)
            {
                // The function buttons are rebuilt with Init, so their state reflects the new mail
                // counts.
                funcbtn.Init();
            }
        }

        public void MailListInfo(MailListProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMail mailpro = player.m_property.m_MailPro;
            // Loads the full mail list and then shows the mail screen.
            mailpro.InitData(info);
            Globals.Instance.GUIListener.OnMailUIShow();
        }

        public void MailInfo(MailProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMail mailpro = player.m_property.m_MailPro;
            // Marks the mail read in the property before the mail screen shows its content.
            mailpro.MailRead(info.mailId);
            Globals.Instance.GUIListener.mailUI.SetContent(info);
        }

        public void MailGotten(LongValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMail mailpro = player.m_property.m_MailPro;
            // The attachment is marked taken in the property first, and then the mail screen is
            // told the mail id.
            mailpro.MailGotten(info);
            Globals.Instance.GUIListener.mailUI.MailGotten(info.value);
        }

        public void MailRemove(LongValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMail mailpro = player.m_property.m_MailPro;
            // Removes the mail and reshows the mail screen, so the list is drawn without it.
            mailpro.MailRemove(info.value);
            Globals.Instance.GUIListener.OnMailUIShow();
        }
        #endregion

        #region COmmonPvP
        public void PvpTargetStatusChange(VariableValueProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;
            // Sets one target's status by id, with the value cast to int.
            pvppro.PvpTargetStatusChange(info.id, (int)info.value);
        }
        public void PvpRefreshCountChange(CountChangeProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;
            // Replaces the refresh count and last day, the same pair ParseCharDetailInfo loads at
            // login.
            pvppro.m_RefreshHegemonyCount = info.count;
            pvppro.m_LastRefreshHegemonyDay = info.lastday;

        }
        public void PvpTargetsChange(HegemonyTargetsProto info)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;
            // Replaces the target list and flags the PvP screen with no sub-code.
            pvppro.PvpTargetsChange(info);
            player.SetNotifyInfo(true, ObserverType.OT_PVPUI);
        }

        public void PvpRankChange(BriefPlayersProto info)
        {
            // The rank list goes straight to the rank screen without being stored on the player.
            Globals.Instance.GUIListener.OnPVPRankUIShow(info);
        }
        public void RankExpChange(int exp)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;
            // Rank experience is stored with no notification. A level change, below, flags the PvP
            // screen with sub-code 3.
            pvppro.m_RankExp = exp;
        }

        public void RankLevelChange(int level)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;
            pvppro.m_RankLevel = level;
            player.SetNotifyInfo(true, ObserverType.OT_PVPUI, 3);
        }

        public void PvpGetpay(HegemonyGetPayProto info)
        {
            // Pays out PvP income. The silver goes through SilverChange, then the payout is logged
            // and stored, and the PvP screen is flagged with sub-code 1.
            Utility.DebugLogWarning("PvpGetpay");
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyPvp pvppro = player.m_property.m_PvpPro;

            // The payout is added to the balance through SilverChange, so the PVP-silver rule there
            // applies and the main info is refreshed.
            SilverChange((int)player.m_property.m_mainPro.m_silver + info.silver);
            // The analytics content holds a literal "1", then the gold and silver amounts as
            // strings.
            string[] content = { "1", "" + info.gold, "" + info.silver };
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.GetPVPIncome, content);
            // The payout is stored after the silver change, so SilverChange had already compared
            // the old balance.
            pvppro.SetGetPayInfo(info.lastHegemonyPayDay, info.silver, info.gold);
            player.SetNotifyInfo(true, ObserverType.OT_PVPUI, 1);
        }
        #endregion

        #region NewGuide
        public void NewGuideStepChange(int step)
        {
            Utility.DebugLogWarning(">>>>> NewGuideStepChange :" + step);
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyMain mainpro = player.m_property.m_mainPro;
            // The step is stored before any check, so even the early return below keeps the new
            // value.
            mainpro.m_NewGuideStep = step;

            /* 暂时更改为카드뽑기 */
            if (step == 88)
            {
                // For step 88 the method stops before any guide UI call, so the guide screen stays
                // as it was.
                return;
            }
            // Step 0 hides the guide UI. Any other step shows it and moves it to that step.
            if (step == 0)
            {
                Globals.Instance.GUIListener.OnNewGuideUIShow(false);
            }
            else
            {
                Globals.Instance.GUIListener.OnNewGuideUIShow(true);
                Globals.Instance.GUIListener.newGuideUI.StepChange(step);
            }
        }
        #endregion

        #region BeachHeadSystem

        public void SetWallInfo(IntValuesProto proto)
        {
            // Loads the training block through InitTraining and opens the build screen on the
            // training tab.
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            beachPro.InitTraining(proto);
            Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Training);
        }
        public void SetMineInfo(IntValuesProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // Reloads the mine block and opens the mine screen, not the build screen.
            beachPro.InitMineInfo(proto);
            Globals.Instance.GUIListener.OnBeachHeadMineUIShow();
        }
        public void SetBarrackInfo(IntValuesProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // The barrack, ordnance and council handlers each reload their block and open the
            // build screen on the matching tab.
            beachPro.InitBarrackInfo(proto);
            Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Barrack);
        }
        public void SetOrdnanceInfo(IntValuesProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            beachPro.InitOrdnanceInfo(proto);
            Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Ordnance);
        }

        public void SetCouncilInfo(IntValuesProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            beachPro.InitCouncilInfo(proto);
            Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType.BT_Council);
        }

        public void SetMineIncomeInfo(MineIncomeProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // Mine income only flags the mine observer and opens no screen.
            beachPro.SetMineIncomeInfo(proto);
            player.SetNotifyInfo(true, ObserverType.OT_BeachHeadMine);
        }

        public void SetOccupyInfo(OccupyProto proto)
        {
            Utility.DebugLogWarning(">>>>>SetOccupyInfo");
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // An occupy change flags both the occupy observer and the beach-head main observer.
            beachPro.SetOccupyInfo(proto);
            player.SetNotifyInfo(true, ObserverType.OT_BeachHeadOccupy);
            player.SetNotifyInfo(true, ObserverType.OT_BeachHeadMain);
        }

        //推送角色目标信息
        public void SetBeachHeadTargets(BaseTargetsProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // Stores the target list and flags the conquer observer.
            beachPro.SetTargetsInfo(proto);
            player.SetNotifyInfo(true, ObserverType.OT_BeachHeadConquer);
        }

        public void RemoveCapeCollinson(IntValueProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // Removes by the pushed value and flags the occupy observer. The add handler below
            // flags nothing.
            beachPro.RemoveCapeCollinson(proto.value);
            player.SetNotifyInfo(true, ObserverType.OT_BeachHeadOccupy);
        }

        public void AddCapeCollinson(OccupyItemProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            beachPro.AddCapeCollinson(proto);
        }


        public void BeachHeadFree()
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyBeachHead beachPro = player.m_property.m_BeachHeadPro;
            // After the beach-head state is freed, a pending PvP battle is cancelled through the
            // PvP screen.
            beachPro.BeachHeadFree();

            PVPUI pvpUI = Globals.Instance.GUIListener.pvpUI;
            BattleSceneUI battleSceneUI = Globals.Instance.GUIListener.battleSceneUI;
            // The cancel runs only when the PvP screen is open and the battle scene screen is not.
            if (null != pvpUI && null == battleSceneUI)
            {
                pvpUI.OnCancelBattleClick();
            }
        }
        #endregion

        /// <summary>
        /// Reads the sound settings saved in PlayerPrefs. ParseCharDetailInfo calls it during
        /// login.
        /// </summary>
        private void ReadSoundData()
        {
            if (PlayerPrefs.HasKey("KDSG_MUSIC"))
            {
                // The saved int turns the sound off when it is 0. Any other value, or a missing
                // key, leaves the sound on.
                Globals.Instance.SoundManager.bSoundClosed = (PlayerPrefs.GetInt("KDSG_MUSIC") == 0);
            }
            else
            {
                Globals.Instance.SoundManager.bSoundClosed = false;
            }

            if (PlayerPrefs.HasKey("KDSG_SE"))
            {
                // The saved float sets the NGUI sound volume directly. Without a saved value the
                // volume is 1.0.
                NGUITools.soundVolume = PlayerPrefs.GetFloat("KDSG_SE");
            }
            else
            {
                NGUITools.soundVolume = 1.0f;
            }
        }

        #region ACTCode
        public void GetCouponSuccess()
        {
            Utility.DebugLogWarning("GetCouponSuccess");
            // Coupon results reach the coupon screen only if it is open. Success passes true and
            // an error passes false.
            if (null != Globals.Instance.GUIListener.getCouponUI)
            {
                Globals.Instance.GUIListener.getCouponUI.SendCDKeyCallback(true);
            }
        }

        public void GetCouponError()
        {
            Utility.DebugLogWarning("GetCouponError");
            if (null != Globals.Instance.GUIListener.getCouponUI)
            {
                Globals.Instance.GUIListener.getCouponUI.SendCDKeyCallback(false);
            }
        }
        #endregion

        #region ChatSystem

        /// <summary>
        /// Chat push. The message is stored first, then the open chat and main info screens are
        /// refreshed by channel, and the main info observer is flagged.
        /// </summary>
        public void S2CTalk(S2CTalkProto proto)
        {
            int channelType = proto.channelType;
            string msg = proto.msg;
            int sendPlayerId = proto.sendPlayerId;
            string sendPlayerName = proto.sendPlayerName;
            int recvPlayerId = proto.recvPlayerId;
            string recvPlayerName = proto.recvPlayerName;

            // Stored before any screen check, so the message is kept even when no chat screen is
            // open.
            Globals.Instance.TalkMsgManager.addTalkMsg(proto);

            Utility.DebugLogWarning(" S2C TALK >>> From:" + sendPlayerId + "_" + sendPlayerName
                                    + " to:" + recvPlayerId + "_" + recvPlayerName + " msg:" + msg + " channelType:" + channelType);
            if (null != Globals.Instance.GUIListener.talkUI)
            {
                // Channel 0 refreshes the world chat view. Channel 2 refreshes the private view,
                // but only when that view is showing the other party.
                if (proto.channelType == 0)
                {
                    /* 只更新世界喊话界面中的信息即可 */
                    Globals.Instance.GUIListener.talkUI.RefreshTalkUI(TalkUI.UIType.WorldTalk, -1, string.Empty);
                }
                else if (proto.channelType == 2)
                {
                    PlayerPropertyMain mainpro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
                    //主角色ID
                    //根据主角的ID设置另外一个，如果主角ID和SendPlayerID相同，则设置RecvPlayerId为另一个
                    //如果主角ID和RecvPlayerID相同，则给另一个。
                    int anotherId = proto.sendPlayerId == mainpro.m_id ? proto.recvPlayerId : proto.sendPlayerId;
                    // The other party is whichever side is not the main player. For example, main
                    // id 7 sending to 9 gives 9, and 9 sending to 7 also gives 9.
                    if (Globals.Instance.GUIListener.talkUI.privateTalkID == anotherId)
                    {
                        /* 只更新私聊界面中的信息即可 */
                        string anotherName = proto.sendPlayerId == mainpro.m_id ? proto.recvPlayerName : proto.sendPlayerName;
                        Globals.Instance.GUIListener.talkUI.RefreshTalkUI(TalkUI.UIType.PrivateTalk, anotherId, anotherName);
                    }
                }

            }

            if (null != Globals.Instance.GUIListener.mainInfoUI)
            {
                // Only channels 0 and 4 update the main info talk bar. Channel 0 gets a colored
                // name prefix, while channel 4 shows the raw message.
                if (proto.channelType == 0 || proto.channelType == 4)
                {
                    PlayerPropertyMain mainpro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
                    if (proto.channelType == 0)
                    {
                        //如果是世界喊话,前部分为彩色
                        string colorStr = mainpro.m_id == proto.sendPlayerId ? "[ff0000]" : "[fff000]";
                        //拼接
                        String strTotal = colorStr + proto.sendPlayerName + ": [ffffff]" + msg;
                        // The text uses NGUI color tags: one color for the main player's own
                        // lines, another for others, and [ffffff] for the message body after the
                        // name.
                        Globals.Instance.GUIListener.mainInfoUI.updateWorldTalkBar(strTotal);
                    }
                    else if (proto.channelType == 4)
                    {
                        Globals.Instance.GUIListener.mainInfoUI.updateWorldTalkBar(msg);
                    }

                }
            }

            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            // The main info observer is flagged for every chat message, whatever its channel.
            player.SetNotifyInfo(true, ObserverType.OT_MainInfo);
        }
        #endregion

        #region EquipSystem

        public void EquipAdd(EquipProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyEquip pro = player.m_property.m_EquipPro;
            // The equip add and remove handlers only change the equip property and notify no
            // screen.
            pro.AddEquip(proto);
        }

        public void EquipRemove(int id)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyEquip pro = player.m_property.m_EquipPro;
            pro.RemoveEquip(id);
        }

        public void EquipDressed(int cardInstID, int equipInstId)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            // The equip is attached to the card in the card property. The single-card view
            // refreshes only when it shows that same card.
            cardPro.CardDressEquip(cardInstID, equipInstId);
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI && singleCardUI.m_cardInstID == cardInstID)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }

        public void EquipUndressed(int cardInstID, int equipInstId)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard cardPro = player.m_property.m_CardPro;
            // Undress mirrors dress: it updates the card property and refreshes only a view of
            // that card.
            cardPro.CardUndressEquip(cardInstID, equipInstId);
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI && singleCardUI.m_cardInstID == cardInstID)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }


        public void EquipLevelExpChange(EquipLevelExperienceProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyEquip pro = player.m_property.m_EquipPro;
            // Level, diamond and star changes update their property and then refresh any open
            // single-card view, whichever card it shows.
            pro.EquipLevelExpChange(proto);
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }

        public void CardDiamondLevelExpChange(CardDiamondLevelProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyCard card = player.m_property.m_CardPro;
            card.CardDiamondLevelExpChange(proto);
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }

        public void EquipStarExpChange(EquipStarExperienceProto proto)
        {
            Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyEquip pro = player.m_property.m_EquipPro;
            pro.EquipStarExpChange(proto);
            SingleCardUI singleCardUI = Globals.Instance.GUIListener.singleCardUI;
            if (null != singleCardUI)
            {
                singleCardUI.RefreshEquipInfo();
            }
        }

        #endregion
    }
}
