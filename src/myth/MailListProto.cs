/*
 * Protocol-buffer list of mail summaries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MailListProto
	{
		[ProtoMember(1)] public List<MailBriefProto> mailBriefs = new List<MailBriefProto>();
	}
}
