/*
 * Protocol-buffer activity: id, name, description and a 64-bit end time. The strings start as ""
 * rather than null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class NormalActivityProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name = "";
		[ProtoMember(3)] public string desc = "";
		[ProtoMember(4)] public long endTime;
	}
}
