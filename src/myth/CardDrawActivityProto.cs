/*
 * Protocol-buffer card-draw activity: id, priority and two nested parts, a discount and added
 * cards, either of which may be null.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawActivityProto
	{
		[ProtoMember(1)] public int cardDrawId;
		[ProtoMember(2)] public int priority;
		[ProtoMember(3)] public CardDrawDiscountProto discountInfo;
		[ProtoMember(4)] public CardDrawAddCardProto addCardInfo;
	}
}
