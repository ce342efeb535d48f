using ProtoBuf;

namespace myth
{
	// type 0: a reward to take, 1: a stage to fight; state 1: already taken today.
	[ProtoContract]
	public class NormalActivityItemProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name = "";
		[ProtoMember(3)] public string desc = "";
		[ProtoMember(4)] public int type;
		[ProtoMember(5)] public int state;
	}
}
