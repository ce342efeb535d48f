/*
 * Protocol-buffer update of one equipment instance's level and experience.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipLevelExperienceProto
	{
		[ProtoMember(1)] public int equipInstId;
		[ProtoMember(2)] public int level;
		[ProtoMember(3)] public int experience;
	}
}
