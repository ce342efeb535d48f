/*
 * Protocol-buffer update of one card instance's level and experience.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardLevelExperienceProto
	{
		[ProtoMember(1)] public int cardInstId;
		[ProtoMember(2)] public int level;
		[ProtoMember(3)] public int experience;
	}
}
