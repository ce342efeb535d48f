/*
 * Protocol-buffer list of QuestProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class QuestsProto
	{
		[ProtoMember(1)] public List<QuestProto> quests = new List<QuestProto>();
	}
}
