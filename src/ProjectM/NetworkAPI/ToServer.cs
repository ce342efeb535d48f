/*
 * Drains every message the network client has queued and routes each one by its type. Most
 * payloads are cast to the matching myth proto and passed to a method on the NetReceiver
 * singleton. Battle results go to Globals.Instance.BattleManager instead, and hegemony ranking
 * changes go straight to the GUI listener. After any message except a server disconnect, including
 * types with no handler, Globals.Instance.MsgFromServer is called. The static connect and close
 * calls forward to the same Client singleton that Receive reads from, so one connection serves all
 * three. The class keeps no state of its own, and handleProtoMessages has to be called repeatedly
 * because each call returns as soon as Receive yields null.
 */
using UnityEngine;
using System;
using ProjectM;
using ProjectM.Network;
using myth;

namespace ProjectM.NetworkAPI
{
	/// <summary>
	/// Static-only entry point between the Client connection and the game-side handlers.
	/// </summary>
	public class ToServer
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated.
		/// </summary>
		private ToServer ()
		{
			
		}
		
		/// <summary>
		/// Handles messages synchronously on the calling thread, one at a time, in the order
		/// Receive returns them. There is no try/catch, so an exception thrown by a handler leaves
		/// this call and the messages still queued wait for the next call.
		/// </summary>
		public static void handleProtoMessages()
		{
			// Receive is called again after each message and the loop ends at the first null, so
			// an empty queue makes the whole call a no-op.
			for (ProtoMessage message = Client.Instance.Receive(); message != null; message = Client.Instance.Receive()) {
				Utility.DebugLog("Client.Instance.Receive ();");
				// message.Type selects the case, and message.Data holds the payload that each case
				// casts to the proto type it expects.
				switch (message.Type) {
				// A login failure is only logged; no receiver method is called.
				case MessageTypeDefine.S2C_LOGIN_FAIL:
					{
						Utility.DebugLog("login fail");
						break;
					}
				// A name conflict is logged and also reported through CreateCharError.
				case MessageTypeDefine.S2C_CHOICE_NAME_NOT_OK: 
					{
						Utility.DebugLog("name conflict");
						NetReceiver.Instance.CreateCharError ();
						break;
					}
				// This message carries no payload, so only the notification is forwarded.
				case MessageTypeDefine.S2C_GAME_WITHOUT_EXISTING_CHARACTOR:
					{
						NetReceiver.Instance.LGWNoCharRet ();
						break;
					}
				case MessageTypeDefine.S2C_ENTERGAME_RETURN: 
					{
						// This is a direct cast, so a payload of another type throws
						// InvalidCastException here. Only the enterGameChar member is forwarded,
						// not the whole proto.
						var proto = (EnterGameRetProto)message.Data;
						NetReceiver.Instance.SysEnterGameCharInfo (proto.enterGameChar);
						break;
					}
				// From here on the cases use as casts, so a payload of another type becomes null.
				// Cases that read proto.value then throw NullReferenceException, while cases that
				// pass the whole proto hand null on to the receiver.
				case MessageTypeDefine.S2C_CARD_ADD: 
					{
						var proto = message.Data as CardProto;
						NetReceiver.Instance.CardAdd (proto);
						break;
					}
				case MessageTypeDefine.S2C_CARD_REMOVE: 
					{
						// Card removal carries only an id, which is unwrapped to its int before it
						// is passed on.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.CardRemove (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_CARD_LEVEL_EXPERIENCE_CHANGE: 
					{
						var proto = message.Data as CardLevelExperienceProto;
						NetReceiver.Instance.CardLevelExpChange (proto);
						break;
					}
				case MessageTypeDefine.S2C_CARD_TRANSFORM: 
					{
						// The VariableValueProto is an id/value pair and is passed whole.
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.CardTransform (proto);
						break;
					}
				case MessageTypeDefine.S2C_ENTERSTAGE: 
					{
						var proto = message.Data as StageStateProto;
						NetReceiver.Instance.EnterStage (proto);
						break;
					}
				case MessageTypeDefine.S2C_LEAVESTAGE: 
					{
						var proto = message.Data as StageLeaveProto;
						NetReceiver.Instance.LeaveStage (proto);
						break;
					}
				// Revive carries no payload.
				case MessageTypeDefine.S2C_REVIVE_STAGE: 
					{
						NetReceiver.Instance.StageRevive ();
						break;
					}
				case MessageTypeDefine.S2C_NORMAL_STAGE_ID_CHANGE: 
					{
						// NormalStageIDChange receives the whole IntValueProto, unlike the
						// neighbouring int cases that pass only proto.value.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.NormalStageIDChange (proto);
						break;
					}
				// Each account case from here through the level change carries one IntValueProto
				// and passes only its int.
				case MessageTypeDefine.S2C_ENERGY_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.EnergyChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_TOKEN_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.TokenChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ACCOUNT_EXPERIENCE_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.ExperienceChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.SilverChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.Gold1Change (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.Gold2Change (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ACCOUNT_LEVEL_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.LevelupChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_STAGE_FIGHT_RESULT: 
					{
						// A PVE fight result starts playback in BattleManager instead of going to
						// NetReceiver.
						var proto = message.Data as BattleResultProto;
						Globals.Instance.BattleManager.StartBattle (proto);
						break;
					}
				case MessageTypeDefine.S2C_SANDBOX_CHANGE: 
					{
						var proto = message.Data as SandboxProto;
						NetReceiver.Instance.SandboxChange (proto);
						break;
					}
				case MessageTypeDefine.S2C_ALL_FRIENDS:
					{
						// Friends, concerns and random strangers all arrive as BriefPlayersProto
						// and differ only in which receiver method gets them.
						var proto = message.Data as BriefPlayersProto;
						NetReceiver.Instance.InitFriend(proto);
						break;
					}
				case MessageTypeDefine.S2C_ALL_CONCERNS:
					{
						var proto = message.Data as BriefPlayersProto;
						NetReceiver.Instance.AddConcerns(proto);
						break;
					}
				case MessageTypeDefine.S2C_REMOVE_CONCERN:
					{
						// Removing a concern sends only the player id.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.RemoveConcerns(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_BECOME_FRIEND:
					{
						var proto = message.Data as BriefPlayerProto;
						NetReceiver.Instance.BecomeFriend(proto);
						break;
					}
				case MessageTypeDefine.S2C_FRIEND_ON_LINE:
					{
						// Online and offline notices carry only the friend's id.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.FriendOnLine(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_FRIEND_OFF_LINE:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.FriendOffLine (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_BECOME_CONCERN:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.BecomeConcern (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_RANDOM_FRIENDS:
					{
						var proto = message.Data as BriefPlayersProto;
						NetReceiver.Instance.InitStrangers (proto);
						break;
					}
				case MessageTypeDefine.S2C_FRIEND_COOLDOWN_CHANGE:
					{
						// Cooldown and friend level changes pass a VariableValueProto id/value
						// pair whole.
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.FriendCooldown (proto);
						break;
					}
				case MessageTypeDefine.S2C_FRIEND_LEADER_CARD_CHANGE:
					{
						var proto = message.Data as FriendLeaderCardChangeProto;
						NetReceiver.Instance.FriendLeaderCardChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_FRIEND_LEVEL_CHANGE:
					{
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.FriendLevelChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_NOTIFY_MESSAGE:
					{
						var proto = message.Data as NoteProto;
						NetReceiver.Instance.NotifyMessage(proto);
						break;
					}
				case MessageTypeDefine.S2C_ADD_CONCEREN_SUCCESS:
					{
						// Success and failure of adding a concern both carry a single int, which
						// is passed unwrapped.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.AddConcernSuccess (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ADD_CONCEREN_FAIL:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.AddConcernFail (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_BIGSTAGE_STATUS_CHANGE:
					{
						var proto = message.Data as BigStageStatusChangeProto;
						NetReceiver.Instance.BigStageStatusChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_CUR_BIGSTAGE_CHANGE:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.CurrentBigStageChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_QUEST_FINISH:
					{
						// Finished and submitted quests carry a single int each, while new quests
						// arrive as a QuestsProto list.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.QuestFinished (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_QUEST_SUBMITTED:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.QuestSubmit (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ADD_QUEST:
					{
						var proto = message.Data as QuestsProto;
						NetReceiver.Instance.AddQuestList(proto);
						break;
					}
				case MessageTypeDefine.S2C_CONTSIGN_REWARD:
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.ContSignReward(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_CONTSIGN_DATA:
					{
						var proto = message.Data as ContSignProto;
						NetReceiver.Instance.ContSignData(proto);
						break;
					}
				case MessageTypeDefine.S2C_ACCUMULATE_LOGIN_REWARD:
					{
						// The accumulated-login reward carries no payload.
						NetReceiver.Instance.AccumulateLoginReward();
						break;
					}
				case MessageTypeDefine.S2C_REALTIME: 
					{
						// Server time arrives as a long, which is unwrapped before it is passed
						// on.
						var proto = message.Data as LongValueProto;
						NetReceiver.Instance.UpdateRealTime (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_VIP_GIFT_RECEIVE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.VipGiftReceive (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITIES_INFO: 
					{
						var proto = message.Data as NormalActivitiesProto;
						NetReceiver.Instance.NormalActivityList(proto);
						break;
					}
				case MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_ITEMS_INFO: 
					{
						var proto = message.Data as NormalActivityItemsProto;
						NetReceiver.Instance.NormalActivityItemList(proto);
						break;
					}
				case MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_GOTTEN: 
					{
						// A gotten activity is passed whole as an id/value pair.
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.NormalActivityGotten(proto);
						break;
					}
				case MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_OPERATE_TIME: 
					{
						var proto = message.Data as LongValueProto;
						NetReceiver.Instance.NormalActivityOperateTime(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_ITEM_NUM_CHANGE: 
					{
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.ItemNumChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_COMBINE_ITEM_SUCCESS: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.ItemCombined(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_BUY_ENERGY_SUCCESS: 
					{
						// Buying energy passes a CountChangeProto; the hegemony refresh count and
						// gold exchange cases use the same type.
						var proto = message.Data as CountChangeProto;
						NetReceiver.Instance.BuyEnergy(proto);
						break;
					}
				case MessageTypeDefine.S2C_BUY_BAG_SLOT_SUCCESS: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.BuyBagSlot(proto.value);
						break;
					}
				case MessageTypeDefine.S2C_CARD_DRAWED:
					{
						// Card draws and item draws share CardDrawedProto and are told apart only
						// by message type.
						var proto = message.Data as CardDrawedProto;
						NetReceiver.Instance.CardDrawed(proto);
						break;
					}
				case MessageTypeDefine.S2C_ITEM_DRAWED:
					{
						var proto = message.Data as CardDrawedProto;
						NetReceiver.Instance.ItemDrawed(proto);
						break;
					}
				case MessageTypeDefine.S2C_CARD_DRAW_ACTIVITIES_INFO:
					{
						var proto = message.Data as CardDrawActivitiesProto;
						NetReceiver.Instance.CardDrawActivitiesList(proto);
						break;
					}
				case MessageTypeDefine.S2C_MAIL_NUM_INFO:
					{
						var proto = message.Data as MailNumProto;
						NetReceiver.Instance.MailNumInfo(proto);
						break;
					}
				case MessageTypeDefine.S2C_MAIL_LIST_INFO:
					{
						var proto = message.Data as MailListProto;
						NetReceiver.Instance.MailListInfo(proto);
						break;
					}
				case MessageTypeDefine.S2C_MAIL_INFO:
					{
						var proto = message.Data as MailProto;
						NetReceiver.Instance.MailInfo(proto);
						break;
					}
				case MessageTypeDefine.S2C_MAIL_GOTTEN:
					{
						// Mail gotten and mail remove pass the whole LongValueProto rather than
						// its value.
						var proto = message.Data as LongValueProto;
						NetReceiver.Instance.MailGotten(proto);
						break;
					}
				case MessageTypeDefine.S2C_MAIL_REMOVE:
					{
						var proto = message.Data as LongValueProto;
						NetReceiver.Instance.MailRemove(proto);
						break;
					}
				case MessageTypeDefine.S2C_SERVER_DISCONNECT: 
					{
						// Disconnect is the only type that skips the MsgFromServer call after the
						// switch.
						NetReceiver.Instance.ServerDisconnect();
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_BATTLE_RESULT: 
					{
						// A hegemony result starts a PVP battle through BattleManager.
						var proto = message.Data as HegemonyBattleResultProto;
						Globals.Instance.BattleManager.StartPVPBattle(proto);
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_TARGET_STATUS_CHANGE: 
					{
						var proto = message.Data as VariableValueProto;
						NetReceiver.Instance.PvpTargetStatusChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_REFRESH_COUNT_CHANGE: 
					{
						var proto = message.Data as CountChangeProto;
						NetReceiver.Instance.PvpRefreshCountChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_TARGETS: 
					{
						var proto = message.Data as HegemonyTargetsProto;
						NetReceiver.Instance.PvpTargetsChange(proto);
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_RANKING_CHANGE: 
					{
						var proto = message.Data as BriefPlayersProto;
						// Every ranking entry is logged before any UI is chosen.
						Utility.DebugLogWarning("MessageTypeDefine.S2C_HEGEMONY_RANKING_CHANGE: count:" + proto.concerns.Count);
						for (int i =0;i< proto.concerns.Count;i++ ) {
							BriefPlayerProto info = proto.concerns[i];
							Utility.DebugLogWarning("BriefPlayersProto:id:"+info.id+" isFriend:"+info.isFriend+" leaderCardId:"+info.leaderCardId+" leaderCardLevel:"+info.leaderCardLevel +" level:"+info.level+" name"+info.name);
						}

						// The PVP rank UI takes priority. If it is null, the main rank view is
						// used when either the main page or the main rank UI exists. If none
						// exist, the ranking is dropped, although MsgFromServer still runs.
						if(Globals.Instance.GUIListener.pvpUI!=null)
						{
							Globals.Instance.GUIListener.OnPVPRankUIShow(proto);
						}
						else if(Globals.Instance.GUIListener.mainPageUI!=null || Globals.Instance.GUIListener.mainrankUI!=null)
						{
							Globals.Instance.GUIListener.OnMainRankUIShow(proto);
							Utility.DebugLogWarning("Globals.Instance.GUIListener.OnMainRankUIShow(info)");
						}
						break;
					}
				case MessageTypeDefine.S2C_HEGEMONY_PAY_INFO: 
					{
						var proto = message.Data as HegemonyGetPayProto;
						NetReceiver.Instance.PvpGetpay (proto);
						break;
					}
				case MessageTypeDefine.S2C_RANK_EXPERIENCE_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.RankExpChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_RANK_LEVEL_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.RankLevelChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_NEW_GUIDE_STEP_CHANGE: 
					{
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.NewGuideStepChange (proto.value);
						break;
					}
				case MessageTypeDefine.S2C_PVP_SET_WALL_SUCCESS: 
					{
						// The five set-success cases each pass their IntValuesProto whole.
						var proto = message.Data as IntValuesProto;
						NetReceiver.Instance.SetWallInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_SET_MINE_SUCCESS: 
					{
						var proto = message.Data as IntValuesProto;
						NetReceiver.Instance.SetMineInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_SET_BARRACK_SUCCESS: 
					{
						var proto = message.Data as IntValuesProto;
						NetReceiver.Instance.SetBarrackInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_SET_ORDNANCE_SUCCESS: 
					{
						var proto = message.Data as IntValuesProto;
						NetReceiver.Instance.SetOrdnanceInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_SET_COUNCIL_SUCCESS: 
					{
						var proto = message.Data as IntValuesProto;
						NetReceiver.Instance.SetCouncilInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_MINE_INCOME: 
					{
						var proto = message.Data as MineIncomeProto;
						NetReceiver.Instance.SetMineIncomeInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_OCCUPY: 
					{
						var proto = message.Data as OccupyProto;
						NetReceiver.Instance.SetOccupyInfo (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_BASETARGETS: 
					{
						var proto = message.Data as BaseTargetsProto;
						NetReceiver.Instance.SetBeachHeadTargets (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_REMOVE_CAPE_COLLISON:
					{
						// Removal passes the whole IntValueProto, while addition passes an
						// OccupyItemProto.
						var proto = message.Data as IntValueProto;
						NetReceiver.Instance.RemoveCapeCollinson (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_ADD_CAPE_COLLISON:
					{
						var proto = message.Data as OccupyItemProto;
						NetReceiver.Instance.AddCapeCollinson (proto);
						break;
					}
				case MessageTypeDefine.S2C_PVP_BEACHHEAD_BATTLE_RESULT:
					{
						var proto = message.Data as BattleResultProto;
						// The beachhead result goes to StartBeachHeadBattle with false as its
						// second argument, and resistance results go to StartResistBattle.
						Globals.Instance.BattleManager.StartBeachHeadBattle (proto,false);
						break;
					}
				case MessageTypeDefine.S2C_PVP_BEACHHEAD_RESIST_RESULT:
					{
						var proto = message.Data as BaseResistanceBattleResultProto;
						Globals.Instance.BattleManager.StartResistBattle(proto);
						break;
					}	
				case MessageTypeDefine.S2C_PVP_BEACHHEAD_FREE:
					{
						NetReceiver.Instance.BeachHeadFree ();
						break;
					}
				case MessageTypeDefine.S2C_VIP_CHANGE:
					{
						var proto = message.Data as VipProto;
						NetReceiver.Instance.SetVipData(proto);
						break;
					}
				case MessageTypeDefine.S2C_COUPON_GET_SUCCESS:
					{
						// Both coupon outcomes carry no payload.
						NetReceiver.Instance.GetCouponSuccess();
						break;
					}	
				case MessageTypeDefine.S2C_COUPON_GET_ERROR:
					{
						NetReceiver.Instance.GetCouponError();
						break;
					}	
				case MessageTypeDefine.S2C_TALK:
				{
					var proto = message.Data as S2CTalkProto;
					NetReceiver.Instance.S2CTalk(proto);
					// proto.msg is logged only after the receiver has been given the proto.
					Utility.DebugLogWarning("S2C_TALK :"+proto.msg);
					break;
				}
				case MessageTypeDefine.S2C_CARD_DRESSED_EQUIP:
				{
					var proto = message.Data as IntValuesProto;
					// values[0] must be the card instance id and values[1] the equip instance id.
					// A list with fewer than two entries throws ArgumentOutOfRangeException.
					int cardinstID = proto.values[0];
					int equipinstID = proto.values[1];
					NetReceiver.Instance.EquipDressed(cardinstID,equipinstID);
					Utility.DebugLogWarning("S2C_CARD_DRESSED_EQUIP cardinstID:"+cardinstID +" equipInstID:"+equipinstID);
					break;
				}
				case MessageTypeDefine.S2C_CARD_UNDRESSED_EQUIP:
				{
					var proto = message.Data as IntValuesProto;
					// Undressing uses the same two-value layout as dressing.
					int cardinstID = proto.values[0];
					int equipinstID = proto.values[1];
					NetReceiver.Instance.EquipUndressed(cardinstID,equipinstID);
					Utility.DebugLogWarning("S2C_CARD_UNDRESSED_EQUIP");
					break;
				}
				case MessageTypeDefine.S2C_CARD_DIAMOND_LEVEL_CHANGE:
				{
					var proto = message.Data as CardDiamondLevelProto;
					// The equipment cases from here on log their type name after the receiver
					// call.
					NetReceiver.Instance.CardDiamondLevelExpChange(proto);
					Utility.DebugLogWarning("S2C_CARD_DIAMOND_LEVEL_CHANGE");
					break;
				}
				case MessageTypeDefine.S2C_EQUIP_LEVEL_EXPERIENCE_CHANGE:
				{
					var proto = message.Data as EquipLevelExperienceProto;
					NetReceiver.Instance.EquipLevelExpChange(proto);
					Utility.DebugLogWarning("S2C_EQUIP_LEVEL_EXPERIENCE_CHANGE");
					break;
				}
				case MessageTypeDefine.S2C_EQUIP_STAR_EXPERIENCE_CHANGE:
				{
					var proto = message.Data as EquipStarExperienceProto;
					NetReceiver.Instance.EquipStarExpChange(proto);
					Utility.DebugLogWarning("S2C_EQUIP_STAR_EXPERIENCE_CHANGE");
					break;
				}
				case MessageTypeDefine.S2C_EQUIP_ADD:
				{
					var proto = message.Data as EquipProto;
					NetReceiver.Instance.EquipAdd(proto);
					Utility.DebugLogWarning("S2C_EQUIP_ADD");
					break;
				}
				case MessageTypeDefine.S2C_EQUIP_REMOVE:
				{
					var proto = message.Data as IntValueProto;
					NetReceiver.Instance.EquipRemove(proto.value);
					Utility.DebugLogWarning("S2C_EQUIP_REMOVE");
					break;
				}
				case MessageTypeDefine.C2S_GOLD_EXCHANGE_SILVER://这个是客户端发出的协议。不可能收到，屏蔽掉
				{
					Utility.DebugLogWarning("C2S_GOLD_EXCHANGE_SILVER");
					break;
				}
				case MessageTypeDefine.S2C_GOLD_EXCHANGE_SILVER_SUCCESS:
				{
					var proto = message.Data as CountChangeProto;
					// The CountChangeProto is passed whole.
					NetReceiver.Instance.GoldExchange(proto);
					break;
				}
				default:
					// An unknown type is only logged with its numeric id, but it still reaches the
					// MsgFromServer call below.
					Utility.DebugLog ("miss cmd id:" + message.Type);
					break;
				}
				// This runs once per received message, after whichever case handled it.
				if (message != null && message.Type != MessageTypeDefine.S2C_SERVER_DISCONNECT) {
					Globals.Instance.MsgFromServer ();
				}
			}
		}
		
		public static bool connect (string host, int port)
		{
			// Returns Client's own result unchanged.
			return Client.Instance.Connect (host, port);
		}
		
		public static void close ()
		{
			// Closes the shared connection that Receive also uses.
			Client.Instance.Close ();
		}
	}
}
