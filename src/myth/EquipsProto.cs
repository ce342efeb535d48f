/*
 * Protocol-buffer list of EquipProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipsProto
	{
		[ProtoMember(1)] public List<EquipProto> equips = new List<EquipProto>();
	}
}
