/*
 * Protocol-buffer pair of an actor id and a skill id.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StartSkillProto
	{
		[ProtoMember(1)] public int actorId;
		[ProtoMember(2)] public int skillId;
	}
}
