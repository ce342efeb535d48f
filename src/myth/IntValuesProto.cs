/*
 * Protocol-buffer list of integers, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class IntValuesProto
	{
		[ProtoMember(1)] public List<int> values = new List<int>();
	}
}
