/*
 * Protocol-buffer state of one equipment instance. Tag 1 is experience and the instance id is tag
 * 3, so values are matched by tag, not by field position.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipProto
	{
		[ProtoMember(1)] public int experience;
		[ProtoMember(2)] public int id;
		[ProtoMember(3)] public int instId;
		[ProtoMember(4)] public int level;
		[ProtoMember(5)] public int ownerCardInstId;
		[ProtoMember(6)] public int star;
		[ProtoMember(7)] public int starExp;
	}
}
