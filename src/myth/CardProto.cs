/*
 * Protocol-buffer state of one owned card: an instance id separate from its table id, plus level,
 * experience, diamond level and equipment instance ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardProto
	{
		[ProtoMember(1)] public int instId;
		[ProtoMember(2)] public int id;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int experience;
		[ProtoMember(5)] public int diamondLevel;
		[ProtoMember(6)] public List<int> equipsInstId = new List<int>();
	}
}
