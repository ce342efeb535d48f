namespace ProjectM.Network
{
	/// <summary>One message: its type id (MessageTypeDefine or S2CCommandIndex) and its protobuf payload (may be null).</summary>
	public class ProtoMessage
	{
		public int Type;
		public object Data;

		public ProtoMessage (int type, object data)
		{
			Type = type;
			Data = data;
		}
	}
}
