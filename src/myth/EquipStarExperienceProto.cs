/*
 * Protocol-buffer update of one equipment instance's star and star experience.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipStarExperienceProto
	{
		[ProtoMember(1)] public int equipInstId;
		[ProtoMember(2)] public int star;
		[ProtoMember(3)] public int starExp;
	}
}
