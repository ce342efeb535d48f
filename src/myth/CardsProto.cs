/*
 * Protocol-buffer list of CardProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardsProto
	{
		[ProtoMember(1)] public List<CardProto> cards = new List<CardProto>();
	}
}
