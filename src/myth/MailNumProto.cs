/*
 * Protocol-buffer mail counts, total and unread.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class MailNumProto
	{
		[ProtoMember(1)] public int totalNum;
		[ProtoMember(2)] public int unreadNum;
	}
}
