/*
 * Protocol-buffer request naming an activity, an item and a helper by id.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EnterActivityStageProto
	{
		[ProtoMember(1)] public int activityId;
		[ProtoMember(2)] public int itemId;
		[ProtoMember(3)] public int helperId;
	}
}
