/*
 * Protocol-buffer mail with its 64-bit id, its status, and nested content that may be null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MailProto
	{
		[ProtoMember(1)] public long mailId;
		[ProtoMember(2)] public int status;
		[ProtoMember(3)] public MailContentProto content;
	}
}
