/*
 * Protocol-buffer occupation state: one nested occupier entry and a list of entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class OccupyProto
	{
		[ProtoMember(1)] public OccupyItemProto occupier;	// null: free
		[ProtoMember(2)] public List<OccupyItemProto> capes = new List<OccupyItemProto>();	// bases I hold
	}
}
