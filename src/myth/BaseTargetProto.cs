/*
 * Protocol-buffer summary of one attackable base owner. Tags 1 to 7 identify the fields on the
 * wire, so renumbering them breaks data written earlier.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BaseTargetProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int rank;
		[ProtoMember(5)] public int leaderCardId;
		[ProtoMember(6)] public int leaderCardLevel;
		[ProtoMember(7)] public bool hasKing;	// held by someone
	}
}
