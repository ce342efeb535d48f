using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class NormalActivitiesProto
	{
	}
}
