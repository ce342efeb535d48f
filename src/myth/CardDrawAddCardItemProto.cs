/*
 * Protocol-buffer entry naming one card id and an integer type.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawAddCardItemProto
	{
		[ProtoMember(1)] public int cardId;
		[ProtoMember(2)] public int type;
	}
}
