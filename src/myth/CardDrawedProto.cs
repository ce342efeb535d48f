/*
 * Protocol-buffer list of SingleCard entries, each an id paired with a 64-bit value.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawedProto
	{
		[ProtoMember(1)] public List<SingleCard> cards = new List<SingleCard>();
	}
}
