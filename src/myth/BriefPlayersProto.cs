/*
 * Protocol-buffer list of BriefPlayerProto entries under concerns, empty rather than null when
 * new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BriefPlayersProto
	{
		[ProtoMember(1)] public List<BriefPlayerProto> concerns = new List<BriefPlayerProto>();
	}
}
