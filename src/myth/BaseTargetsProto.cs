/*
 * Protocol-buffer wrapper for a list of BaseTargetProto entries. The list starts empty, never
 * null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BaseTargetsProto
	{
		[ProtoMember(1)] public List<BaseTargetProto> targets = new List<BaseTargetProto>();
	}
}
