/*
 * Protocol-buffer list of CardDrawActivityProto entries, empty rather than null on a new instance.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawActivitiesProto
	{
		[ProtoMember(1)] public List<CardDrawActivityProto> cardDrawActivities = new List<CardDrawActivityProto>();
	}
}
