/*
 * Builds outgoing ProtoMessage requests. Each static method fills one myth proto from its
 * arguments and pairs it with a command id. Most methods take the id from the caller, so one
 * payload shape can serve many commands, while buildLogin and buildC2SCreateChar use fixed ids.
 * Nothing is sent here. Most builders log the command id through Utility.DebugLog before building.
 */
using System;
using System.Collections.Generic;
using ProjectM;
using ProjectM.Network;

namespace ProjectM
{
	public class ProtoMessageBuilder
	{
		
		/// <summary>
		/// Every builder is static, so no instance is needed.
		/// </summary>
		public ProtoMessageBuilder ()
		{
		}
		
		public static ProtoMessage buildLogin (string sessionID)
		{
			myth.LoginProto proto = new myth.LoginProto();
            proto.loginsession = sessionID;
			return new ProtoMessage (MessageTypeDefine.C2S_LOGIN, proto);
		}
		
		public static ProtoMessage buildC2SCreateChar(string name, int cardID)
		{
			myth.CreateCharProto proto = new myth.CreateCharProto();
	        proto.name = name;
		    // The chosen card id is stored in the proto's job field.
		    proto.job = cardID;		
			return new ProtoMessage (MessageTypeDefine.C2S_CREATE_CHAR, proto);
        }
		
		public static ProtoMessage buildC2SBlankProto (int cmd)
		{
			Utility.DebugLog ("buildC2SBlankProto:" + cmd);
			// The message carries a null payload and only the command id has meaning.
			return new ProtoMessage (cmd, null);
		}
		
		public static ProtoMessage buildC2SIntProto (int cmd, int v)
		{
			Utility.DebugLog ("buildC2SIntProto:" + cmd);
			myth.IntValueProto proto = new myth.IntValueProto ();
			proto.value = v;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SBoolProto (int cmd, bool v)
		{
			Utility.DebugLog ("buildC2SBoolProto:" + cmd);
			myth.BoolValueProto proto = new myth.BoolValueProto ();
			proto.value = v;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SLongProto (int cmd, long v)
		{
			Utility.DebugLog ("buildC2SLongProto:" + cmd);
			myth.LongValueProto proto = new myth.LongValueProto ();
			proto.value = v;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SStringProto (int cmd, string v)
		{
			Utility.DebugLog ("buildC2SStringProto:" + cmd);
			myth.StringValueProto proto = new myth.StringValueProto ();
			proto.value = v;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SIntStringProto (int cmd, int v1, string v2)
		{
			Utility.DebugLog ("buildC2SIntStringProto:" + cmd);
			myth.IntStringProto proto = new myth.IntStringProto ();
            proto.intValue = v1;
            proto.stringValue = v2;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SIntIntProto (int cmd, int v1, int v2)
		{
			Utility.DebugLog ("buildC2SIntIntProto:" + cmd);
			// This produces the same VariableValueProto shape as buildC2SVariableValue.
			myth.VariableValueProto proto = new myth.VariableValueProto ();
			proto.id = v1;
			proto.value = v2;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SIntValuesProto (int cmd, List<int> values)
		{
			Utility.DebugLog ("buildC2SIntValuesProto:" + cmd);
			myth.IntValuesProto proto = new myth.IntValuesProto ();
            // A null list yields a proto with an empty values list.
            if(values != null)
            {
    			foreach (int val in values) {
	    			proto.values.Add (val);
				}
			}
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2SVariableValue (int cmd, int id, int value)
		{
			Utility.DebugLog ("buildC2SVariableValue:" + cmd);
			myth.VariableValueProto proto = new myth.VariableValueProto ();
			proto.id = id;
			proto.value = value;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildSandboxChange (int cmd, Dictionary<int, long> sandbox, int leader, int friend)
		{
			Utility.DebugLog ("buildSandboxChange:" + cmd);
			myth.SandboxProto proto = new myth.SandboxProto ();
			proto.leader = leader;
			proto.helper = friend;
			proto.slots = new myth.VariableValuesProto ();
			// sandbox must be non-null. Each entry becomes one id/value slot, with the int key as
			// id and the long as value, in the dictionary's enumeration order.
			foreach (KeyValuePair< int, long>kv in sandbox) {
				myth.VariableValueProto value = new myth.VariableValueProto ();
				value.id = kv.Key;
				value.value = kv.Value;
				proto.slots.values.Add (value);
			}
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildEnterStage (int cmd, int stageid, bool isBigStage, int helpid)
		{
			Utility.DebugLog ("buildEnterStage:" + cmd);
			myth.EnterStageProto proto = new myth.EnterStageProto ();
			proto.stageId = stageid;
			proto.isBigStage = isBigStage;
			proto.helper = helpid;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildCardStrength (int cmd, int id, List<int>items)
		{
			Utility.DebugLog ("buildCardStrength:" + cmd);
            // The command id is logged a second time, through Unity's logger.
            UnityEngine.Debug.Log(cmd.ToString());
			myth.CardFoodsProto proto = new myth.CardFoodsProto ();
			proto.cardInstId = id;	
			// items must be non-null, and the ids are copied in list order.
			int n = items.Count;
			for (int i=0; i<n; i++) {
				proto.foodCardInstIds.Add (items [i]);
			}
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildNormalActEnterStage (int cmd, int id, int itemID, int helperid)
		{
			Utility.DebugLog ("buildNormalActEnterStage:" + cmd);
			myth.EnterActivityStageProto proto = new myth.EnterActivityStageProto ();
            proto.activityId = id;
			proto.itemId = itemID;
			proto.helperId = helperid;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildC2STalk(int cmd, int channelType, int playerID, string msg)
		{
			// Unlike most builders, this one logs nothing.
			myth.C2STalkProto proto = new myth.C2STalkProto ();
			proto.channelType = channelType;
			proto.playerId = playerID;
			proto.msg = msg;
			return new ProtoMessage (cmd, proto);
		}
		
		public static ProtoMessage buildEquipFoods( int cmd, int equipInstId, Dictionary< int,ItemInfo> foods)
		{
			myth.EquipFoodsProto proto = new myth.EquipFoodsProto ();
			proto.equipInstId = equipInstId;
			// Dictionary keys are ignored; only each ItemInfo's m_ItemID and m_num are sent, one
			// food item per entry.
			foreach(KeyValuePair<int,ItemInfo> pair in foods)
			{
				myth.EquipFoodItemProto food = new myth.EquipFoodItemProto();
				food.itemId = pair.Value.m_ItemID;
				food.itemNum = pair.Value.m_num;
				Utility.DebugLogWarning("equipInstId:"+ proto.equipInstId +" item:"+food.itemId +" num:"+food.itemNum);
				proto.foodItems.Add( food );
			}
			// The total food count is logged after the loop, so an empty dictionary logs zero.
			Utility.DebugLogWarning(" fooditem count:"+proto.foodItems.Count);
			return new ProtoMessage (cmd, proto);			
		}
	}
	
}
