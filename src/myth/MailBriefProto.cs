/*
 * Protocol-buffer mail summary: a 64-bit id, title, status, and whether it carries a reward.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MailBriefProto
	{
		[ProtoMember(1)] public long mailId;
		[ProtoMember(2)] public string title;
		[ProtoMember(3)] public int status;
		[ProtoMember(4)] public bool hasReward;
	}
}
