/*
 * Protocol-buffer mail body: title, description, and a reward that may be null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MailContentProto
	{
		[ProtoMember(1)] public string title;
		[ProtoMember(2)] public string description;
		[ProtoMember(3)] public RewardProto reward;
	}
}
