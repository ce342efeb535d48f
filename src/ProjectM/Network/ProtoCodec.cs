/*
 * Frames protobuf messages for the network link. The static constructor fills one table that maps
 * each message type to its payload class. Encode builds a frame from a ProtoMessage without
 * consulting that table. Read pulls exactly one frame from a stream, checks its length and hands
 * the body to Decode, which uses the table to pick the class to deserialize. The helpers at the
 * end read and write the big-endian ints of the header and loop until a stream read is complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using m_client_proto;
using myth;

namespace ProjectM.Network
{
	/// <summary>
	/// Wire format shared by Client and the server stand-in. A frame is
	/// [int32 length][int32 type][protobuf body], both ints big-endian, where length is the byte
	/// count of type + body (so 4 for a message without payload).
	/// </summary>
	public static class ProtoCodec
	{
		/// <summary>
		/// This is the upper bound, 16,777,216 bytes, on the length field that Read accepts; Encode
		/// does not check it.
		/// </summary>
		public const int MaxFrameLength = 16 * 1024 * 1024;

		/// <summary>
		/// A type mapped to null is known but carries no body, while a type missing from the table
		/// is unknown. PayloadType returns null for both, and only IsKnown tells them apart.
		/// </summary>
		static readonly Dictionary<int, Type> s_payloads = new Dictionary<int, Type> ();

		/// <summary>
		/// Dictionary.Add throws on a repeated key. Two constants with the same value therefore
		/// make this static constructor fail, and every later use of ProtoCodec then throws
		/// TypeInitializationException.
		/// </summary>
		static void Add (int type, Type payload)
		{
			s_payloads.Add (type, payload);
		}

		static ProtoCodec ()
		{
			// The MessageTypeDefine constants and the S2CCommandIndex values below share one key
			// space, so their numbers must not overlap.
			Add(MessageTypeDefine.C2S_LOGIN, typeof(LoginProto));
			Add(MessageTypeDefine.C2S_CREATE_CHAR, typeof(CreateCharProto));
			// A null payload registers a body-less message: Read gives it null Data, and Encode
			// sends a header alone when Data is null.
			Add(MessageTypeDefine.C2S_GOLD_EXCHANGE_SILVER, null);
			Add(MessageTypeDefine.S2C_LOGIN_FAIL, null);
			Add(MessageTypeDefine.S2C_CHOICE_NAME_NOT_OK, null);
			Add(MessageTypeDefine.S2C_GAME_WITHOUT_EXISTING_CHARACTOR, null);
			Add(MessageTypeDefine.S2C_ENTERGAME_RETURN, typeof(EnterGameRetProto));
			Add(MessageTypeDefine.S2C_CARD_ADD, typeof(CardProto));
			Add(MessageTypeDefine.S2C_CARD_REMOVE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_CARD_LEVEL_EXPERIENCE_CHANGE, typeof(CardLevelExperienceProto));
			Add(MessageTypeDefine.S2C_CARD_TRANSFORM, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_ENTERSTAGE, typeof(StageStateProto));
			Add(MessageTypeDefine.S2C_LEAVESTAGE, typeof(StageLeaveProto));
			Add(MessageTypeDefine.S2C_REVIVE_STAGE, null);
			Add(MessageTypeDefine.S2C_NORMAL_STAGE_ID_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ENERGY_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_TOKEN_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ACCOUNT_EXPERIENCE_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ACCOUNT_GOLD1_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ACCOUNT_GOLD2_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ACCOUNT_LEVEL_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_STAGE_FIGHT_RESULT, typeof(BattleResultProto));
			Add(MessageTypeDefine.S2C_SANDBOX_CHANGE, typeof(SandboxProto));
			Add(MessageTypeDefine.S2C_ALL_FRIENDS, typeof(BriefPlayersProto));
			Add(MessageTypeDefine.S2C_ALL_CONCERNS, typeof(BriefPlayersProto));
			Add(MessageTypeDefine.S2C_REMOVE_CONCERN, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_BECOME_FRIEND, typeof(BriefPlayerProto));
			Add(MessageTypeDefine.S2C_FRIEND_ON_LINE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_FRIEND_OFF_LINE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_BECOME_CONCERN, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_RANDOM_FRIENDS, typeof(BriefPlayersProto));
			Add(MessageTypeDefine.S2C_FRIEND_COOLDOWN_CHANGE, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_FRIEND_LEADER_CARD_CHANGE, typeof(FriendLeaderCardChangeProto));
			Add(MessageTypeDefine.S2C_FRIEND_LEVEL_CHANGE, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_NOTIFY_MESSAGE, typeof(NoteProto));
			Add(MessageTypeDefine.S2C_ADD_CONCEREN_SUCCESS, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ADD_CONCEREN_FAIL, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_BIGSTAGE_STATUS_CHANGE, typeof(BigStageStatusChangeProto));
			Add(MessageTypeDefine.S2C_CUR_BIGSTAGE_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_QUEST_FINISH, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_QUEST_SUBMITTED, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_ADD_QUEST, typeof(QuestsProto));
			Add(MessageTypeDefine.S2C_CONTSIGN_REWARD, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_CONTSIGN_DATA, typeof(ContSignProto));
			Add(MessageTypeDefine.S2C_ACCUMULATE_LOGIN_REWARD, null);
			Add(MessageTypeDefine.S2C_REALTIME, typeof(LongValueProto));
			Add(MessageTypeDefine.S2C_VIP_GIFT_RECEIVE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITIES_INFO, typeof(NormalActivitiesProto));
			Add(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_ITEMS_INFO, typeof(NormalActivityItemsProto));
			Add(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_GOTTEN, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_NORMAL_ACT_ACTIVITY_OPERATE_TIME, typeof(LongValueProto));
			Add(MessageTypeDefine.S2C_ITEM_NUM_CHANGE, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_COMBINE_ITEM_SUCCESS, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_BUY_ENERGY_SUCCESS, typeof(CountChangeProto));
			Add(MessageTypeDefine.S2C_BUY_BAG_SLOT_SUCCESS, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_CARD_DRAWED, typeof(CardDrawedProto));
			Add(MessageTypeDefine.S2C_ITEM_DRAWED, typeof(CardDrawedProto));
			Add(MessageTypeDefine.S2C_CARD_DRAW_ACTIVITIES_INFO, typeof(CardDrawActivitiesProto));
			Add(MessageTypeDefine.S2C_MAIL_NUM_INFO, typeof(MailNumProto));
			Add(MessageTypeDefine.S2C_MAIL_LIST_INFO, typeof(MailListProto));
			Add(MessageTypeDefine.S2C_MAIL_INFO, typeof(MailProto));
			Add(MessageTypeDefine.S2C_MAIL_GOTTEN, typeof(LongValueProto));
			Add(MessageTypeDefine.S2C_MAIL_REMOVE, typeof(LongValueProto));
			Add(MessageTypeDefine.S2C_SERVER_DISCONNECT, null);
			Add(MessageTypeDefine.S2C_HEGEMONY_BATTLE_RESULT, typeof(HegemonyBattleResultProto));
			Add(MessageTypeDefine.S2C_HEGEMONY_TARGET_STATUS_CHANGE, typeof(VariableValueProto));
			Add(MessageTypeDefine.S2C_HEGEMONY_REFRESH_COUNT_CHANGE, typeof(CountChangeProto));
			Add(MessageTypeDefine.S2C_HEGEMONY_TARGETS, typeof(HegemonyTargetsProto));
			Add(MessageTypeDefine.S2C_HEGEMONY_RANKING_CHANGE, typeof(BriefPlayersProto));
			Add(MessageTypeDefine.S2C_HEGEMONY_PAY_INFO, typeof(HegemonyGetPayProto));
			Add(MessageTypeDefine.S2C_RANK_EXPERIENCE_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_RANK_LEVEL_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_NEW_GUIDE_STEP_CHANGE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_PVP_SET_WALL_SUCCESS, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_PVP_SET_MINE_SUCCESS, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_PVP_SET_BARRACK_SUCCESS, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_PVP_SET_ORDNANCE_SUCCESS, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_PVP_SET_COUNCIL_SUCCESS, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_PVP_MINE_INCOME, typeof(MineIncomeProto));
			Add(MessageTypeDefine.S2C_PVP_OCCUPY, typeof(OccupyProto));
			Add(MessageTypeDefine.S2C_PVP_BASETARGETS, typeof(BaseTargetsProto));
			Add(MessageTypeDefine.S2C_PVP_REMOVE_CAPE_COLLISON, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_PVP_ADD_CAPE_COLLISON, typeof(OccupyItemProto));
			Add(MessageTypeDefine.S2C_PVP_BEACHHEAD_BATTLE_RESULT, typeof(BattleResultProto));
			Add(MessageTypeDefine.S2C_PVP_BEACHHEAD_RESIST_RESULT, typeof(BaseResistanceBattleResultProto));
			Add(MessageTypeDefine.S2C_PVP_BEACHHEAD_FREE, null);
			Add(MessageTypeDefine.S2C_VIP_CHANGE, typeof(VipProto));
			Add(MessageTypeDefine.S2C_COUPON_GET_SUCCESS, null);
			Add(MessageTypeDefine.S2C_COUPON_GET_ERROR, null);
			Add(MessageTypeDefine.S2C_TALK, typeof(S2CTalkProto));
			Add(MessageTypeDefine.S2C_CARD_DRESSED_EQUIP, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_CARD_UNDRESSED_EQUIP, typeof(IntValuesProto));
			Add(MessageTypeDefine.S2C_CARD_DIAMOND_LEVEL_CHANGE, typeof(CardDiamondLevelProto));
			Add(MessageTypeDefine.S2C_EQUIP_LEVEL_EXPERIENCE_CHANGE, typeof(EquipLevelExperienceProto));
			Add(MessageTypeDefine.S2C_EQUIP_STAR_EXPERIENCE_CHANGE, typeof(EquipStarExperienceProto));
			Add(MessageTypeDefine.S2C_EQUIP_ADD, typeof(EquipProto));
			Add(MessageTypeDefine.S2C_EQUIP_REMOVE, typeof(IntValueProto));
			Add(MessageTypeDefine.S2C_GOLD_EXCHANGE_SILVER_SUCCESS, typeof(CountChangeProto));
			// These enum values are cast to int and stored in the same table as the constants
			// above.
			Add((int)S2CCommandIndex.EnterStage, null);
			Add((int)S2CCommandIndex.StageContinue, null);
			Add((int)S2CCommandIndex.FinishStagePz, typeof(EnterStageProto));
			Add((int)S2CCommandIndex.LeaveStagePz, null);
			Add((int)S2CCommandIndex.StageRevive, null);
			Add((int)S2CCommandIndex.ChangePz, typeof(SandboxProto));
			Add((int)S2CCommandIndex.ConcernPlayer, typeof(IntValueProto));
			Add((int)S2CCommandIndex.ConcernNote, typeof(IntValueProto));
			Add((int)S2CCommandIndex.DisConcernPlayer, typeof(IntValueProto));
			Add((int)S2CCommandIndex.RefreshOutherPlayerInfo, typeof(IntValueProto));
			Add((int)S2CCommandIndex.CardStrength, typeof(CardFoodsProto));
			Add((int)S2CCommandIndex.CardTransform, typeof(CardFoodsProto));
			Add((int)S2CCommandIndex.QuestFinish, typeof(IntValueProto));
			Add((int)S2CCommandIndex.AccReceive, typeof(IntValueProto));
			Add((int)S2CCommandIndex.ReceiveVipGift, typeof(IntValueProto));
			Add((int)S2CCommandIndex.NormalTaskGet, null);
			Add((int)S2CCommandIndex.NormalTaskGetItem, typeof(IntValueProto));
			Add((int)S2CCommandIndex.NormalTaskEnterStage, typeof(EnterActivityStageProto));
			Add((int)S2CCommandIndex.NormalTaskGetEnergy, typeof(VariableValueProto));
			Add((int)S2CCommandIndex.ComposeItems, typeof(IntValueProto));
			Add((int)S2CCommandIndex.BuyEnergy, null);
			Add((int)S2CCommandIndex.SysRecyleCoinToInfinit, null);
			Add((int)S2CCommandIndex.Draw, typeof(VariableValueProto));
			Add((int)S2CCommandIndex.CardRecyle, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.CardStrengthen, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.GetDrawPoolInfo, null);
			Add((int)S2CCommandIndex.GetAllMail, null);
			Add((int)S2CCommandIndex.GetMailInfo, typeof(LongValueProto));
			Add((int)S2CCommandIndex.GetMailATTACH, typeof(LongValueProto));
			Add((int)S2CCommandIndex.DeleteMail, typeof(LongValueProto));
			Add((int)S2CCommandIndex.WarOneToken, typeof(IntValueProto));
			Add((int)S2CCommandIndex.WarThreeToken, typeof(IntValueProto));
			Add((int)S2CCommandIndex.RefreshHegGoal, typeof(IntValueProto));
			Add((int)S2CCommandIndex.HegGetWage, null);
			Add((int)S2CCommandIndex.BuyToken, typeof(IntValueProto));
			Add((int)S2CCommandIndex.GuideIndex, typeof(IntValueProto));
			Add((int)S2CCommandIndex.ZhanWeiOp, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.WubinOp, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.WeiyuanOp, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.QiangbiOp, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.ZhongliOp, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.KuangshiInfo, null);
			Add((int)S2CCommandIndex.KuangshiShouhuo, null);
			Add((int)S2CCommandIndex.HuodeShouhuo, typeof(IntValueProto));
			Add((int)S2CCommandIndex.JuntuanXinxi, null);
			Add((int)S2CCommandIndex.DenShanXinxi, null);
			Add((int)S2CCommandIndex.DenShanOne, typeof(VariableValueProto));
			Add((int)S2CCommandIndex.DenShanOneResist, null);
			Add((int)S2CCommandIndex.DenShanThreeResist, null);
			Add((int)S2CCommandIndex.AccLoginReceive, null);
			Add((int)S2CCommandIndex.BillingReq, null);
			Add((int)S2CCommandIndex.GetCDkeyReward, typeof(StringValueProto));
			Add((int)S2CCommandIndex.TalkInfo, typeof(C2STalkProto));
			Add((int)S2CCommandIndex.DressSingleEquip, typeof(IntValuesProto));
			Add((int)S2CCommandIndex.OneKeyCardStrengthen, typeof(IntValueProto));
			Add((int)S2CCommandIndex.EquipStrength, typeof(VariableValueProto));
			Add((int)S2CCommandIndex.EquipEnchant, typeof(EquipFoodsProto));
		}

		/// <summary>The protobuf class carried by a message type; null when it has no payload or is unknown.</summary>
		public static Type PayloadType (int type)
		{
			Type t;
			return s_payloads.TryGetValue (type, out t) ? t : null;
		}

		public static bool IsKnown (int type)
		{
			// This is true for body-less types too, since they are stored with a null value.
			return s_payloads.ContainsKey (type);
		}

		/// <summary>The whole frame of a message; a null Data gives an empty body.</summary>
		public static byte[] Encode (ProtoMessage msg)
		{
			MemoryStream ms = new MemoryStream ();
			// Eight zero bytes reserve room for the header, which is filled in once the body size
			// is known.
			ms.Write (new byte[8], 0, 8);
			if (msg.Data != null) {
				// The body is written with the runtime type of Data. Encode does not check it
				// against the table, so a mismatched class shows up only when the reader decodes
				// it with the registered class.
				ProtoBuf.Serializer.NonGeneric.Serialize (ms, msg.Data);
			}
			byte[] frame = ms.ToArray ();
			// The length excludes its own four bytes. An empty body gives an 8-byte frame with
			// length 4, and a 10-byte body gives an 18-byte frame with length 14.
			WriteInt (frame, 0, frame.Length - 4);
			WriteInt (frame, 4, msg.Type);
			return frame;
		}

		/// <summary>
		/// Reads one frame. Returns null at the end of the stream (before a frame starts); throws
		/// EndOfStreamException on a cut frame, InvalidDataException on a bad length. The body is
		/// decoded as PayloadType(type); Data is null for types without payload or unknown types.
		/// </summary>
		public static ProtoMessage Read (Stream stream)
		{
			byte[] head = new byte[4];
			// End of stream before the first header byte is a clean finish. A header cut after one
			// to three bytes throws instead.
			if (!ReadFully (stream, head, 4, true)) {
				return null;
			}
			int length = ReadInt (head, 0);
			// Lengths under 4 cannot hold the type field. A header whose first byte is 0x80 or
			// above reads as negative. Both are rejected, along with lengths over the maximum.
			if (length < 4 || length > MaxFrameLength) {
				throw new InvalidDataException ("bad frame length " + length);
			}
			// The whole frame buffer, up to MaxFrameLength bytes, is allocated before the body is
			// read.
			byte[] data = new byte[length];
			// With end of stream not allowed, this either fills the buffer or throws, so its
			// return value needs no check.
			ReadFully (stream, data, length, false);
			int type = ReadInt (data, 0);
			// The body is the part after the type field; a length of exactly 4 gives a zero-byte
			// body.
			return new ProtoMessage (type, Decode (type, data, 4, length - 4));
		}

		/// <summary>
		/// Read uses this, but it works on any buffer slice. Types without a payload class return
		/// null without reading a byte.
		/// </summary>
		public static object Decode (int type, byte[] buffer, int offset, int count)
		{
			Type t = PayloadType (type);
			if (t == null) {
				return null;
			}
			// The stream wraps the given slice of the buffer read-only instead of copying it.
			using (MemoryStream ms = new MemoryStream (buffer, offset, count, false)) {
				return ProtoBuf.Serializer.NonGeneric.Deserialize (t, ms);
			}
		}

		static bool ReadFully (Stream stream, byte[] buffer, int count, bool eofAllowed)
		{
			int done = 0;
			while (done < count) {
				// Stream.Read may return fewer bytes than asked, so the loop keeps reading until
				// count bytes have arrived.
				int n = stream.Read (buffer, done, count - done);
				// A read of zero means the stream ended. Only an end with no bytes read, on a read
				// that allows end of stream, returns false.
				if (n <= 0) {
					if (done == 0 && eofAllowed) {
						return false;
					}
					throw new EndOfStreamException ("frame cut after " + done + " of " + count + " bytes");
				}
				done += n;
			}
			return true;
		}

		static void WriteInt (byte[] b, int at, int v)
		{
			// Big-endian, most significant byte first: 260 is written as 00 00 01 04.
			b [at] = (byte)(v >> 24);
			b [at + 1] = (byte)(v >> 16);
			b [at + 2] = (byte)(v >> 8);
			b [at + 3] = (byte)v;
		}

		static int ReadInt (byte[] b, int at)
		{
			// This is the inverse of WriteInt. Each byte is promoted to int before shifting, and a
			// first byte of 0x80 or more makes the result negative.
			return (b [at] << 24) | (b [at + 1] << 16) | (b [at + 2] << 8) | b [at + 3];
		}
	}
}
