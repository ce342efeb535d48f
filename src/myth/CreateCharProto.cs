/*
 * Protocol-buffer request holding a character name and a job number.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CreateCharProto
	{
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public int job;
	}
}
